// Stand-in for Civil 3D profiles and profile views (Autodesk.Civil.DatabaseServices.Profile, ProfileView):
// a profile is given by its PVIs, each inner one with the radius of its vertical curve; tangents and
// curves, elevations and grades are computed from them (curves as the usual parabola of that radius).
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.Civil
{
    public enum VerticalCurveType { Crest, Sag }
}

namespace Autodesk.Civil.DatabaseServices
{
    public enum ProfileEntityType { Tangent, Circular }

    public abstract class ProfileEntity
    {
        public int EntityId { get; internal set; }
        public abstract ProfileEntityType EntityType { get; }
        public double StartStation { get; internal set; }
        public double EndStation { get; internal set; }
        public double StartElevation { get; internal set; }
        public double EndElevation { get; internal set; }
        public double Length => EndStation - StartStation;
        internal abstract double ElevationAt(double station);
        internal abstract double GradeAt(double station);
    }

    public class ProfileTangent : ProfileEntity
    {
        public override ProfileEntityType EntityType => ProfileEntityType.Tangent;
        public double Grade => Length == 0 ? 0 : (EndElevation - StartElevation) / Length;
        internal override double ElevationAt(double station) => StartElevation + Grade * (station - StartStation);
        internal override double GradeAt(double station) => Grade;
    }

    public class ProfileCircular : ProfileEntity
    {
        internal double GradeIn, GradeOut;
        public override ProfileEntityType EntityType => ProfileEntityType.Circular;
        public double PVIStation { get; internal set; }
        public double PVIElevation { get; internal set; }
        public double Radius => Length / Math.Abs(GradeOut - GradeIn);
        public VerticalCurveType CurveType => GradeOut < GradeIn ? VerticalCurveType.Crest : VerticalCurveType.Sag;
        /// <summary>
        /// This stub computes elevation on a parabola with a constant rate of grade change, while
        /// Civil 3D's ProfileCircular is a circular arc; elevations inside the curve can therefore
        /// differ slightly from the real class, most where the curve is long or sharp.
        /// </summary>
        internal override double ElevationAt(double station)
        {
            double x = station - StartStation;
            return StartElevation + GradeIn * x + (GradeOut - GradeIn) * x * x / (2 * Length);
        }
        internal override double GradeAt(double station) => GradeIn + (GradeOut - GradeIn) * (station - StartStation) / Length;
    }

    public class ProfileEntityCollection : System.Collections.ObjectModel.ReadOnlyCollection<ProfileEntity>
    {
        internal ProfileEntityCollection(IList<ProfileEntity> list) : base(list) { }
    }

    public partial class Profile : Entity
    {
        internal readonly List<(double Station, double Elevation, double Radius)> pvis = new List<(double, double, double)>();
        private ProfileEntityCollection entities;

        public string Name { get; set; }
        public ObjectId AlignmentId { get; internal set; }

        public ProfileEntityCollection Entities
        {
            get
            {
                if (entities != null) return entities;
                var list = new List<ProfileEntity>();
                // Each inner PVI with a radius gets a curve of length R * |g2 - g1| centred on it; tangents join the rest.
                var curves = new List<ProfileCircular>();
                for (int i = 1; i < pvis.Count - 1; i++)
                {
                    if (pvis[i].Radius <= 0) continue;
                    double g1 = (pvis[i].Elevation - pvis[i - 1].Elevation) / (pvis[i].Station - pvis[i - 1].Station);
                    double g2 = (pvis[i + 1].Elevation - pvis[i].Elevation) / (pvis[i + 1].Station - pvis[i].Station);
                    double half = pvis[i].Radius * Math.Abs(g2 - g1) / 2;
                    curves.Add(new ProfileCircular
                    {
                        GradeIn = g1, GradeOut = g2, PVIStation = pvis[i].Station, PVIElevation = pvis[i].Elevation,
                        StartStation = pvis[i].Station - half, EndStation = pvis[i].Station + half,
                        StartElevation = pvis[i].Elevation - g1 * half, EndElevation = pvis[i].Elevation + g2 * half,
                    });
                }
                double station = pvis.Count > 0 ? pvis[0].Station : 0, elevation = pvis.Count > 0 ? pvis[0].Elevation : 0;
                int c = 0;
                for (int i = 1; i < pvis.Count; i++)
                {
                    var curve = c < curves.Count && curves[c].PVIStation == pvis[i].Station ? curves[c] : null;
                    double g = (pvis[i].Elevation - pvis[i - 1].Elevation) / (pvis[i].Station - pvis[i - 1].Station);
                    double endStation = curve?.StartStation ?? pvis[i].Station;
                    if (endStation > station)
                        list.Add(new ProfileTangent { StartStation = station, EndStation = endStation, StartElevation = elevation, EndElevation = elevation + g * (endStation - station) });
                    if (curve != null)
                    {
                        list.Add(curve);
                        station = curve.EndStation; elevation = curve.EndElevation; c++;
                    }
                    else
                    {
                        station = pvis[i].Station; elevation = pvis[i].Elevation;
                    }
                }
                for (int i = 0; i < list.Count; i++) list[i].EntityId = i + 1;
                return entities = new ProfileEntityCollection(list);
            }
        }

        public double StartingStation => pvis[0].Station;
        public double EndingStation => pvis[^1].Station;

        private ProfileEntity EntityAt(double station)
        {
            if (pvis.Count < 2 || station < StartingStation - 1e-6 || station > EndingStation + 1e-6)
                throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.InvalidInput, $"Station {station} is outside the profile {Name}.");
            return Entities.FirstOrDefault(e => station <= e.EndStation + 1e-9) ?? Entities[^1];
        }

        public double ElevationAt(double station) => EntityAt(station).ElevationAt(station);
        public double GradeAt(double station) => EntityAt(station).GradeAt(station);

        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            Name = (string)data["name"];
            if (data["profileType"] != null) ProfileType = Enum.Parse<ProfileType>((string)data["profileType"]);
            Description = (string)data["description"] ?? string.Empty;
            AlignmentId = data["alignment"] != null ? new ObjectId(Database, Convert.ToInt64((string)data["alignment"], 16)) : ObjectId.Null;
            pvis.Clear();
            foreach (JsonObject p in data["pvis"] as JsonArray ?? new JsonArray())
                pvis.Add(((double)p["station"], (double)p["elevation"], (double?)p["radius"] ?? 0));
            entities = null;
        }

        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["name"] = Name;
            data["profileType"] = ProfileType.ToString();
            if (Description.Length > 0) data["description"] = Description;
            if (!AlignmentId.IsNull) data["alignment"] = AlignmentId.Handle.ToString();
            data["pvis"] = new JsonArray(pvis.Select(p =>
            {
                var o = new JsonObject { ["station"] = p.Station, ["elevation"] = p.Elevation };
                if (p.Radius > 0) o["radius"] = p.Radius;
                return (JsonNode)o;
            }).ToArray());
        }
    }

    public class ProfileOverride
    {
        public string ProfileName { get; internal set; }
        public ObjectId ProfileId { get; internal set; }
    }

    /// <summary>A profile view: stations run along X from its origin, elevations up Y above the datum, exaggerated.</summary>
    public class ProfileView : Entity
    {
        private Point3d origin;
        private double stationStart, elevationDatum, exaggeration = 1;

        public string Name { get; set; }
        public ObjectId AlignmentId { get; internal set; }

        /// <summary>One entry for each profile of the view's alignment.</summary>
        public IEnumerable<ProfileOverride> GraphOverrides =>
            ((Alignment)AlignmentId.Target).GetProfileIds().Select(id => new ProfileOverride { ProfileId = id, ProfileName = ((Profile)id.Target).Name }).ToList();

        /// <summary>
        /// This stub always returns true, even for a station or elevation outside the view, while
        /// Civil 3D returns false there; callers that test the result never see that case here.
        /// </summary>
        public bool FindXYAtStationAndElevation(double station, double elevation, ref double x, ref double y)
        {
            x = origin.X + station - stationStart;
            y = origin.Y + (elevation - elevationDatum) * exaggeration;
            return true;
        }

        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            Name = (string)data["name"];
            AlignmentId = new ObjectId(Database, Convert.ToInt64((string)data["alignment"], 16));
            origin = data["origin"].ToPoint3d();
            stationStart = (double?)data["stationStart"] ?? 0;
            elevationDatum = (double?)data["elevationDatum"] ?? 0;
            exaggeration = (double?)data["exaggeration"] ?? 1;
        }

        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["name"] = Name;
            data["alignment"] = AlignmentId.Handle.ToString();
            data["origin"] = origin.ToJson();
            data["stationStart"] = stationStart;
            data["elevationDatum"] = elevationDatum;
            data["exaggeration"] = exaggeration;
        }
    }
}
