// Stand-in for Autodesk.AutoCAD.DatabaseServices.Hatch: a pattern filling loops, associative to the
// boundary objects they were appended from (its area is the area their curves enclose). A loop from a
// polyline keeps its vertices and bulges (a polyline loop); one from lines, arcs or circles keeps those
// as plane curves. The loops are stored with the hatch; a hatch the drawing file gives by its boundary
// objects only has one loop per boundary object.
using System.Collections;
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum HatchPatternType { UserDefined = 0, PreDefined = 1, CustomDefined = 2 }

    [Flags]
    public enum HatchLoopTypes { Default = 0, External = 1, Polyline = 2, Derived = 4, Textbox = 8, Outermost = 16 }

    public partial class BulgeVertex
    {
        public BulgeVertex(Point2d vertex, double bulge) { Vertex = vertex; Bulge = bulge; }
        public Point2d Vertex { get; }
        public double Bulge { get; }
    }

    public partial class BulgeVertexCollection : CollectionBase
    {
        public void Add(BulgeVertex vertex) => List.Add(vertex);
    }

    public partial class HatchLoop
    {
        /// <summary>
        /// The loop type is dropped in this stub, while AutoCAD keeps it as the loop's LoopType.
        /// </summary>
        public HatchLoop(HatchLoopTypes type) { }
        public bool IsPolyline => Polyline.Count > 0;
        public BulgeVertexCollection Polyline { get; } = new BulgeVertexCollection();
        public List<Curve2d> Curves { get; } = new List<Curve2d>();
    }

    public partial class Hatch : Entity
    {
        private readonly List<HatchLoop> loops = new List<HatchLoop>();
        private readonly List<long> boundary = new List<long>();
        public string PatternName { get; private set; } = "SOLID";
        public double PatternScale { get; set; } = 1;
        public bool Associative { get; set; }
        public double Elevation { get; set; }
        /// <summary>
        /// Fixed to the Z axis here, whereas an AutoCAD hatch normal can be set and is stored with
        /// the hatch.
        /// </summary>
        public Vector3d Normal => Vector3d.ZAxis;
        public int NumberOfLoops => Loops.Count;

        public ObjectIdCollection GetAssociatedObjectIds() =>
            new ObjectIdCollection(boundary.Select(h => Database.TryGetObjectId(new Handle(h), out var id) ? id : ObjectId.Null).Where(id => !id.IsNull && !id.IsErased));

        private IEnumerable<Curve> Curves => GetAssociatedObjectIds().Select(id => id.Target).OfType<Curve>();

        /// <summary>
        /// Sums the associated curves' areas, so a hatch without live boundary objects gives 0 and
        /// its own loops play no part, whereas AutoCAD computes the area from the hatch loops.
        /// </summary>
        public double Area => Curves.Sum(c => c.Area);

        private List<HatchLoop> Loops => loops.Count > 0 || Database == null ? loops
            : GetAssociatedObjectIds().Select(id => Loop(HatchLoopTypes.Default, new ObjectIdCollection { id })).ToList();

        /// <summary>
        /// Only the name is kept; AutoCAD also sets PatternType from the first argument.
        /// </summary>
        public void SetHatchPattern(HatchPatternType type, string name) => PatternName = name;
        public HatchLoop GetLoopAt(int index) => Loops[index];
        public Plane GetPlane() => new Plane(new Point3d(0, 0, Elevation), Normal);
        /// <summary>
        /// Empty in this stub, whereas AutoCAD computes the pattern lines or fill from the loops.
        /// </summary>
        public void EvaluateHatch(bool underEstimateNumLines) { }

        /// <summary>A loop of the boundary objects: a polyline gives a polyline loop, other curves their plane curves.</summary>
        public void AppendLoop(HatchLoopTypes type, ObjectIdCollection ids)
        {
            loops.Add(Loop(type, ids));
            boundary.AddRange(ids.Select(id => id.Handle.Value));
        }

        private static HatchLoop Loop(HatchLoopTypes type, ObjectIdCollection ids)
        {
            var loop = new HatchLoop(type);
            foreach (var id in ids)
            {
                switch (id.Target)
                {
                    case Polyline p:
                        for (int i = 0; i < p.NumberOfVertices; i++)
                            loop.Polyline.Add(new BulgeVertex(p.GetPoint2dAt(i), p.GetBulgeAt(i)));
                        if (p.NumberOfVertices > 0 && !p.GetPoint2dAt(0).IsEqualTo(p.GetPoint2dAt(p.NumberOfVertices - 1)))
                            loop.Polyline.Add(new BulgeVertex(p.GetPoint2dAt(0), 0));
                        break;
                    case Line l:
                        loop.Curves.Add(new LineSegment2d(l.StartPoint.Convert2d(), l.EndPoint.Convert2d()));
                        break;
                    case Arc a:
                        loop.Curves.Add(new CircularArc2d(a.Center.Convert2d(), a.Radius, a.StartAngle, a.StartAngle + a.TotalAngle));
                        break;
                    case Circle c:
                        loop.Curves.Add(new CircularArc2d(c.Center.Convert2d(), c.Radius));
                        break;
                    default:
                        // Any other boundary curve throws here, though AutoCAD also takes ellipses
                        // and splines as hatch boundaries.
                        throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "A hatch loop needs lines, arcs, circles or polylines.");
                }
            }
            return loop;
        }

        protected override IEnumerable<Point3d> ExtentPoints() =>
            Loops.SelectMany(l => l.IsPolyline ? l.Polyline.Cast<BulgeVertex>().Select(v => v.Vertex) : l.Curves.SelectMany(c => new[] { c.StartPoint, c.EndPoint }))
                 .Select(p => new Point3d(p.X, p.Y, Elevation));

        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            PatternName = (string)data["pattern"] ?? "SOLID";
            PatternScale = (double?)data["scale"] ?? 1;
            Elevation = (double?)data["elevation"] ?? 0;
            boundary.Clear();
            foreach (var h in data["boundary"] as JsonArray ?? new JsonArray()) boundary.Add(Convert.ToInt64((string)h, 16));
            loops.Clear();
            foreach (JsonObject l in data["loops"] as JsonArray ?? new JsonArray())
            {
                var loop = new HatchLoop(HatchLoopTypes.Default);
                foreach (JsonArray v in l["vertices"] as JsonArray ?? new JsonArray())
                    loop.Polyline.Add(new BulgeVertex(new Point2d((double)v[0], (double)v[1]), v.Count > 2 ? (double)v[2] : 0));
                foreach (JsonObject c in l["curves"] as JsonArray ?? new JsonArray())
                    loop.Curves.Add(c["center"] != null
                        ? new CircularArc2d(c["center"].ToPoint3d().Convert2d(), (double)c["radius"], (double?)c["startAngle"] ?? 0, (double?)c["endAngle"] ?? 2 * Math.PI)
                        : new LineSegment2d(c["start"].ToPoint3d().Convert2d(), c["end"].ToPoint3d().Convert2d()));
                loops.Add(loop);
            }
        }

        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["pattern"] = PatternName;
            if (PatternScale != 1) data["scale"] = PatternScale;
            if (Elevation != 0) data["elevation"] = Elevation;
            if (boundary.Count > 0) data["boundary"] = new JsonArray(boundary.Select(h => (JsonNode)h.ToString("X")).ToArray());
            if (loops.Count > 0) data["loops"] = new JsonArray(loops.Select(l =>
            {
                var o = new JsonObject();
                if (l.IsPolyline)
                    o["vertices"] = new JsonArray(l.Polyline.Cast<BulgeVertex>().Select(v => (JsonNode)new JsonArray(v.Vertex.X, v.Vertex.Y, v.Bulge)).ToArray());
                else
                    o["curves"] = new JsonArray(l.Curves.Select(c => (JsonNode)(c is CircularArc2d a
                        ? new JsonObject { ["center"] = new JsonArray(a.Center.X, a.Center.Y), ["radius"] = a.Radius, ["startAngle"] = a.StartAngle, ["endAngle"] = a.EndAngle }
                        : new JsonObject { ["start"] = new JsonArray(c.StartPoint.X, c.StartPoint.Y), ["end"] = new JsonArray(c.EndPoint.X, c.EndPoint.Y) })).ToArray());
                return (JsonNode)o;
            }).ToArray());
        }
    }
}
