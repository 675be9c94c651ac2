// Stand-in for Civil 3D's parcels (Autodesk.Civil.DatabaseServices.Parcel): a named closed boundary with
// its area and centroid, the boundary's segment objects, and the COM view of its loops that callers
// reach through dynamic (ParcelLoops[i][j].ParcelSegment).
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil.DatabaseServices
{
    public partial class Parcel : Entity
    {
        private readonly List<Point2d> vertices = new List<Point2d>();
        private readonly List<long> segments = new List<long>();
        public string Name { get; set; } = string.Empty;

        private Polyline Boundary
        {
            get
            {
                var polyline = new Polyline { Layer = Layer, Closed = true };
                // Each vertex gets bulge 0, so every boundary segment is straight in this stub;
                // Civil 3D parcel boundaries can also have arc segments, which this stub cannot
                // hold, so its area and centroid match only straight-sided parcels.
                for (int i = 0; i < vertices.Count; i++) polyline.AddVertexAt(i, vertices[i], 0, 0, 0);
                return polyline;
            }
        }

        public double Area => Boundary.Area;

        /// <summary>The centroid of the boundary polygon.</summary>
        public Point3d Centroid
        {
            get
            {
                double a = 0, x = 0, y = 0;
                for (int i = 0; i < vertices.Count; i++)
                {
                    var p = vertices[i]; var q = vertices[(i + 1) % vertices.Count];
                    double c = p.X * q.Y - q.X * p.Y;
                    a += c; x += (p.X + q.X) * c; y += (p.Y + q.Y) * c;
                }
                return a == 0 ? Point3d.Origin : new Point3d(x / (3 * a), y / (3 * a), 0);
            }
        }

        /// <summary>The boundary as a closed polyline (not in the database); null without a boundary.</summary>
        public Curve BaseCurve => vertices.Count > 2 ? Boundary : null;

        /// <summary>The parcel's COM object: one loop of the boundary's segment objects.</summary>
        public object AcadObject => new ParcelCom(ObjectId, new List<List<ParcelLoopSegment>>
        {
            segments.Select(h => Database.TryGetObjectId(new Handle(h), out var id) ? new ParcelLoopSegment(id) : null).Where(s => s != null).ToList()
        });

        protected override IEnumerable<Point3d> ExtentPoints() => vertices.Select(v => new Point3d(v.X, v.Y, 0));

        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            Name = (string)data["name"] ?? string.Empty;
            vertices.Clear();
            foreach (JsonArray v in data["vertices"] as JsonArray ?? new JsonArray()) vertices.Add(new Point2d((double)v[0], (double)v[1]));
            segments.Clear();
            foreach (var h in data["segments"] as JsonArray ?? new JsonArray()) segments.Add(Convert.ToInt64((string)h, 16));
        }

        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["name"] = Name;
            data["vertices"] = new JsonArray(vertices.Select(v => (JsonNode)new JsonArray(v.X, v.Y)).ToArray());
            if (segments.Count > 0) data["segments"] = new JsonArray(segments.Select(h => (JsonNode)h.ToString("X")).ToArray());
        }
    }

    public partial class ParcelCom : AcadObject
    {
        internal ParcelCom(Autodesk.AutoCAD.DatabaseServices.ObjectId id, List<List<ParcelLoopSegment>> loops) : base(id) { ParcelLoops = loops; }
        public List<List<ParcelLoopSegment>> ParcelLoops { get; }
    }

    public partial class ParcelLoopSegment
    {
        internal ParcelLoopSegment(Autodesk.AutoCAD.DatabaseServices.ObjectId id) { ParcelSegment = new AcadObject(id); }
        public AcadObject ParcelSegment { get; }
    }
}
