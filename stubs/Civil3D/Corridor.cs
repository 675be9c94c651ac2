// Stand-in for Civil 3D corridors (Autodesk.Civil.DatabaseServices.Corridor): baselines along an alignment
// and profile, each with one assembly of links (code, offset, cross slope). The plainest modelling: at
// a station the links run from the profile elevation on the centre line out to their offset, at the
// alignment's superelevation where it has one and at the link's own slope elsewhere.
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil.DatabaseServices
{
    public partial class CalculatedPoint
    {
        /// <summary>X is the station, Y the offset (positive to the right), Z the elevation.</summary>
        public Point3d StationOffsetElevationToBaseline { get; internal set; }
    }

    public class CalculatedPointCollection : List<CalculatedPoint> { }

    public partial class CalculatedLink
    {
        public CalculatedPointCollection CalculatedPoints { get; } = new CalculatedPointCollection();
    }

    public class CalculatedLinkCollection : List<CalculatedLink> { }

    public partial class AppliedAssembly
    {
        internal List<(string Code, CalculatedLink Link)> Links { get; } = new List<(string, CalculatedLink)>();
        public CalculatedLinkCollection GetLinksByCode(string code)
        {
            var links = new CalculatedLinkCollection();
            links.AddRange(Links.Where(l => l.Code == code).Select(l => l.Link));
            return links;
        }
    }

    public partial class Baseline
    {
        internal Corridor Corridor;
        internal JsonObject Data;
        public string Name => (string)Data["name"];
        public ObjectId AlignmentId => new ObjectId(Corridor.Database, Convert.ToInt64((string)Data["alignment"], 16));
        public ObjectId ProfileId => new ObjectId(Corridor.Database, Convert.ToInt64((string)Data["profile"], 16));
        private Alignment Alignment => (Alignment)AlignmentId.Target;
        private double Start => (double?)Data["start"] ?? Alignment.StartingStation;
        private double End => (double?)Data["end"] ?? Alignment.EndingStation;

        /// <summary>The stations the corridor is built at: every frequency step, the element ends and the critical stations.</summary>
        public double[] SortedStations()
        {
            double step = (double?)Data["frequency"] ?? 25;
            var stations = new List<double>();
            for (double s = Start; s < End; s += step) stations.Add(s);
            stations.Add(End);
            stations.AddRange(Alignment.Entities.OfType<AlignmentCurve>().SelectMany(e => new[] { e.StartStation, e.EndStation }));
            stations.AddRange(Alignment.SuperelevationCriticalStations.Select(c => c.Station));
            return stations.Where(s => s >= Start - 1e-6 && s <= End + 1e-6).Select(s => Math.Round(s, 6)).Distinct().OrderBy(s => s).ToArray();
        }

        public AppliedAssembly GetAppliedAssemblyAtStation(double station)
        {
            var profile = (Profile)ProfileId.Target;
            double z = profile.ElevationAt(station);
            var assembly = new AppliedAssembly();
            foreach (JsonObject l in (JsonArray)Data["links"])
            {
                double offset = (double)l["offset"];
                var side = offset < 0 ? SuperelevationCrossSegmentType.Left : SuperelevationCrossSegmentType.Right;
                double slope = Alignment.SuperelevationAt(station, side);
                if (double.IsNaN(slope)) slope = (double)l["slope"];
                var link = new CalculatedLink();
                link.CalculatedPoints.Add(new CalculatedPoint { StationOffsetElevationToBaseline = new Point3d(station, 0, z), Alignment = Alignment });
                link.CalculatedPoints.Add(new CalculatedPoint { StationOffsetElevationToBaseline = new Point3d(station, offset, z + slope * Math.Abs(offset)), Alignment = Alignment });
                assembly.Links.Add(((string)l["code"], link));
            }
            return assembly;
        }
    }

    public partial class Corridor : Entity
    {
        private JsonArray baselines = new JsonArray();
        public string Name { get; set; }
        public List<Baseline> Baselines => baselines.Select(b => new Baseline { Corridor = this, Data = (JsonObject)b }).ToList();

        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            Name = (string)data["name"];
            Description = (string)data["description"] ?? string.Empty;
            baselines = (JsonArray)(data["baselines"]?.DeepClone() ?? new JsonArray());
        }

        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["name"] = Name;
            data["baselines"] = baselines.DeepClone();
        }
    }
}
