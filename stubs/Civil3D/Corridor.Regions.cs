// Stand-in for the regions of corridor baselines and what is applied in them: each region applies one
// assembly (an object naming its subassemblies) at the baseline's stations inside it; a subassembly
// holds its shapes with their codes, each with its links and their points with codes.
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil
{
    public enum SubassemblySideType { Left = 0, Right = 1, None = 2 }
}

namespace Autodesk.Civil.DatabaseServices
{
    public partial class Assembly : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        public string Name { get; set; } = string.Empty;
        internal List<long> Subassemblies { get; } = new List<long>();
        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            Name = (string)data["name"] ?? "";
            Subassemblies.Clear();
            foreach (var h in data["subassemblies"] as JsonArray ?? new JsonArray()) Subassemblies.Add(Convert.ToInt64((string)h, 16));
        }
        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["name"] = Name;
            data["subassemblies"] = new JsonArray(Subassemblies.Select(h => (JsonNode)h.ToString("X")).ToArray());
        }
    }

    public partial class Subassembly : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        public string Name { get; set; } = string.Empty;
        public SubassemblySideType Side { get; set; } = SubassemblySideType.None;
        public bool HasSide => Side != SubassemblySideType.None;
        internal JsonArray Shapes { get; private set; } = new JsonArray();
        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            Name = (string)data["name"] ?? "";
            Side = Enum.Parse<SubassemblySideType>((string)data["side"] ?? nameof(SubassemblySideType.None));
            Shapes = (JsonArray)(data["shapes"]?.DeepClone() ?? new JsonArray());
        }
        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["name"] = Name;
            data["side"] = Side.ToString();
            data["shapes"] = Shapes.DeepClone();
        }
    }

    internal static class Codes
    {
        public static string[] Of(JsonNode node) => (node?["codes"] as JsonArray ?? new JsonArray()).Select(c => (string)c).ToArray();
    }

    public partial class CalculatedPoint
    {
        public string[] CorridorCodes { get; internal set; } = new string[0];
    }

    public partial class CalculatedLink
    {
        public string[] CorridorCodes { get; internal set; } = new string[0];
    }

    public partial class CalculatedShape
    {
        public string[] CorridorCodes { get; internal set; } = new string[0];
        public CalculatedLinkCollection CalculatedLinks { get; } = new CalculatedLinkCollection();
    }

    public partial class AppliedSubassembly
    {
        public ObjectId SubassemblyId { get; internal set; }

        /// <summary>The shapes of the subassembly with their links and points.</summary>
        public List<CalculatedShape> Shapes => ((Subassembly)SubassemblyId.Target).Shapes.Select(s =>
        {
            var shape = new CalculatedShape { CorridorCodes = Codes.Of(s) };
            foreach (var l in s["links"] as JsonArray ?? new JsonArray())
            {
                var link = new CalculatedLink { CorridorCodes = Codes.Of(l) };
                // The points get only their codes: StationOffsetElevationToBaseline keeps its
                // default and no alignment is set, whereas Civil 3D calculates each point's
                // position at the applied station.
                foreach (var p in l["points"] as JsonArray ?? new JsonArray()) link.CalculatedPoints.Add(new CalculatedPoint { CorridorCodes = Codes.Of(p) });
                shape.CalculatedLinks.Add(link);
            }
            return shape;
        }).ToList();
    }

    public partial class AppliedAssembly
    {
        public ObjectId AssemblyId { get; internal set; }

        public List<AppliedSubassembly> GetAppliedSubassemblies() => AssemblyId.Target is Assembly assembly
            ? assembly.Subassemblies.Select(h => new AppliedSubassembly { SubassemblyId = new ObjectId(assembly.Database, h) }).ToList()
            : new List<AppliedSubassembly>();
    }

    public partial class BaselineRegion
    {
        internal Baseline Baseline;
        internal JsonObject Data;
        public string Name => (string)Data["name"];
        private double Start => (double?)Data["start"] ?? double.MinValue;
        private double End => (double?)Data["end"] ?? double.MaxValue;

        /// <summary>The region's assembly applied at each station of the baseline inside the region.</summary>
        public IEnumerable<AppliedAssembly> AppliedAssemblies
        {
            get
            {
                var assembly = new ObjectId(Baseline.Corridor.Database, Convert.ToInt64((string)Data["assembly"], 16));
                // Each applied assembly carries only the assembly id and an empty link list, so
                // GetLinksByCode on it finds nothing, while Civil 3D calculates the links at each
                // station.
                return Baseline.SortedStations().Where(s => s >= Start - 1e-6 && s <= End + 1e-6).Select(s => new AppliedAssembly { AssemblyId = assembly }).ToList();
            }
        }
    }

    public partial class Baseline
    {
        public IEnumerable<BaselineRegion> BaselineRegions =>
            (Data["regions"] as JsonArray ?? new JsonArray()).Select(r => new BaselineRegion { Baseline = this, Data = (JsonObject)r }).ToList();
    }
}
