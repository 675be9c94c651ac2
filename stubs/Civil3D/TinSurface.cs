// Stand-in for Autodesk.Civil.DatabaseServices surfaces: the TIN surface with its points and breaklines,
// triangulated for real (NetTopologySuite's conforming Delaunay triangulation, breaklines as constraints);
// vertices, triangles and edges, elevation at a point, general and terrain properties, solids from the
// surface, and the definition by drawing objects (lines).
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate;
using AcException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.Civil.DatabaseServices
{
    public abstract class Surface : Entity
    {
        public string Name { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public ObjectId StyleId { get; set; }

        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            Name = (string)data["name"] ?? string.Empty;
            Description = (string)data["description"] ?? string.Empty;
            StyleId = data["style"] != null && Database.TryGetObjectId(new Handle(Convert.ToInt64((string)data["style"], 16)), out var id) ? id : ObjectId.Null;
        }

        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["name"] = Name;
            if (Description.Length > 0) data["description"] = Description;
            if (!StyleId.IsNull) data["style"] = StyleId.Handle.ToString();
        }
    }

    /// <summary>
    /// This stub reports only the minimum and maximum elevation, whereas Civil 3D's general surface
    /// properties also include counts and other statistics.
    /// </summary>
    public class GeneralSurfaceProperties
    {
        public double MinimumElevation { get; internal set; }
        public double MaximumElevation { get; internal set; }
    }

    public class TerrainSurfaceProperties
    {
        /// <summary>The least and the greatest grade of the triangles, as a ratio (rise over run).</summary>
        public double MinimumGradeOrSlope { get; internal set; }
        public double MaximumGradeOrSlope { get; internal set; }
    }

    public partial class TinSurfaceVertex
    {
        internal TinSurfaceVertex(Point3d location) { Location = location; }
        public Point3d Location { get; }
    }

    public class TinSurfaceEdge
    {
        internal TinSurfaceEdge(TinSurfaceVertex v1, TinSurfaceVertex v2) { Vertex1 = v1; Vertex2 = v2; }
        public TinSurfaceVertex Vertex1 { get; }
        public TinSurfaceVertex Vertex2 { get; }
    }

    /// <summary>A triangle with its corners counter-clockwise in plan; edge n runs from corner n to the next.</summary>
    public partial class TinSurfaceTriangle
    {
        internal TinSurfaceTriangle(TinSurfaceVertex v1, TinSurfaceVertex v2, TinSurfaceVertex v3)
        {
            Vertex1 = v1; Vertex2 = v2; Vertex3 = v3;
            Edge1 = new TinSurfaceEdge(v1, v2); Edge2 = new TinSurfaceEdge(v2, v3); Edge3 = new TinSurfaceEdge(v3, v1);
        }
        public TinSurfaceVertex Vertex1 { get; }
        public TinSurfaceVertex Vertex2 { get; }
        public TinSurfaceVertex Vertex3 { get; }
        public TinSurfaceEdge Edge1 { get; }
        public TinSurfaceEdge Edge2 { get; }
        public TinSurfaceEdge Edge3 { get; }
        internal Point3d[] Corners => new[] { Vertex1.Location, Vertex2.Location, Vertex3.Location };
    }

    public class TinSurfaceVertexCollection : List<TinSurfaceVertex>
    {
        internal TinSurfaceVertexCollection(IEnumerable<TinSurfaceVertex> vertices) : base(vertices) { }
    }

    public class TinSurfaceTriangleCollection : List<TinSurfaceTriangle>
    {
        internal TinSurfaceTriangleCollection(IEnumerable<TinSurfaceTriangle> triangles) : base(triangles) { }
    }

    /// <summary>The surface's definition by drawing objects.</summary>
    public partial class SurfaceDefinitionDrawingObjects
    {
        private readonly TinSurface surface;
        internal SurfaceDefinitionDrawingObjects(TinSurface surface) { this.surface = surface; }

        /// <summary>Adds each line as a breakline: its two ends become points of the surface, its course an edge.</summary>
        public void AddFromLines(ObjectIdCollection lineIds, bool maintainEdges, string description)
        {
            var top = surface.Database.TransactionManager.TopTransaction;
            // Both maintainEdges and the description are ignored, so each line always becomes a
            // breakline; in Civil 3D, a line's course is kept as a surface edge only when
            // maintainEdges is true.
            foreach (ObjectId id in lineIds)
            {
                var line = (Line)(top != null ? top.GetObject(id, OpenMode.ForRead) : id.Target);
                surface.AddBreakline(line.StartPoint, line.EndPoint);
            }
        }
    }

    public partial class TinSurface : Surface
    {
        private readonly List<Point3d> points = new List<Point3d>();
        private readonly List<(Point3d A, Point3d B)> breaklines = new List<(Point3d, Point3d)>();
        private TinSurfaceVertexCollection vertices;
        private TinSurfaceTriangleCollection triangles;

        public static ObjectId Create(Database database, string surfaceName)
        {
            var surface = new TinSurface { Name = surfaceName };
            return database.AddObject(surface, database.CurrentSpaceId);
        }

        public SurfaceDefinitionDrawingObjects DrawingObjectsDefinition => new SurfaceDefinitionDrawingObjects(this);

        internal void AddBreakline(Point3d a, Point3d b)
        {
            breaklines.Add((a, b));
            Changed();
        }

        private void Changed()
        {
            Database?.TransactionManager.TopTransaction?.Snapshot(this);
            vertices = null;
            triangles = null;
        }

        public TinSurfaceVertexCollection Vertices { get { Triangulate(); return vertices; } }
        public TinSurfaceTriangleCollection Triangles { get { Triangulate(); return triangles; } }

        /// <summary>The elevation of the triangle under the point, interpolated in its plane.</summary>
        public double FindElevationAtXY(double x, double y)
        {
            foreach (var t in Triangles)
            {
                var c = t.Corners;
                double d = (c[1].Y - c[2].Y) * (c[0].X - c[2].X) + (c[2].X - c[1].X) * (c[0].Y - c[2].Y);
                double l1 = ((c[1].Y - c[2].Y) * (x - c[2].X) + (c[2].X - c[1].X) * (y - c[2].Y)) / d;
                double l2 = ((c[2].Y - c[0].Y) * (x - c[2].X) + (c[0].X - c[2].X) * (y - c[2].Y)) / d;
                double l3 = 1 - l1 - l2;
                if (l1 >= -1e-9 && l2 >= -1e-9 && l3 >= -1e-9)
                    return l1 * c[0].Z + l2 * c[1].Z + l3 * c[2].Z;
            }
            throw new AcException(ErrorStatus.InvalidInput, "The point is not on the surface.");
        }

        public GeneralSurfaceProperties GetGeneralProperties()
        {
            var z = Vertices.Select(v => v.Location.Z).ToList();
            return new GeneralSurfaceProperties { MinimumElevation = z.DefaultIfEmpty().Min(), MaximumElevation = z.DefaultIfEmpty().Max() };
        }

        public TerrainSurfaceProperties GetTerrainProperties()
        {
            var grades = Triangles.Select(t => Grade(t.Corners)).ToList();
            return new TerrainSurfaceProperties { MinimumGradeOrSlope = grades.DefaultIfEmpty().Min(), MaximumGradeOrSlope = grades.DefaultIfEmpty().Max() };
        }

        private static double Grade(Point3d[] c)
        {
            var n = (c[1] - c[0]).CrossProduct(c[2] - c[0]);
            return Math.Sqrt(n.X * n.X + n.Y * n.Y) / Math.Abs(n.Z);
        }

        /// <summary>One solid between the surface and the horizontal plane at the elevation.</summary>
        public ObjectIdCollection CreateSolidsAtFixedElevation(double elevation, string layerName, int color) =>
            CreateSolid(p => new Point3d(p.X, p.Y, elevation), layerName, color);

        /// <summary>One solid between the surface and the surface lowered by the depth.</summary>
        public ObjectIdCollection CreateSolidsAtDepth(double depth, string layerName, int color) =>
            CreateSolid(p => new Point3d(p.X, p.Y, p.Z - depth), layerName, color);

        /// <summary>Top faces from the triangles, bottom faces below them, and side faces under the boundary edges.</summary>
        private ObjectIdCollection CreateSolid(Func<Point3d, Point3d> below, string layerName, int color)
        {
            var faces = new List<Point3d[]>();
            var edges = new Dictionary<(Point3d, Point3d), int>();
            foreach (var t in Triangles)
            {
                var c = t.Corners;
                faces.Add(c);
                faces.Add(new[] { below(c[0]), below(c[2]), below(c[1]) });
                for (int i = 0; i < 3; i++)
                {
                    var key = (c[i], c[(i + 1) % 3]);
                    var reverse = (key.Item2, key.Item1);
                    if (edges.ContainsKey(reverse)) edges.Remove(reverse); else edges[key] = 1;
                }
            }
            foreach (var (a, b) in edges.Keys)
            {
                faces.Add(new[] { a, below(a), below(b) });
                faces.Add(new[] { a, below(b), b });
            }
            var solid = new Solid3d(faces) { Layer = layerName, ColorIndex = color };
            return new ObjectIdCollection { Database.AddObject(solid, OwnerId) };
        }

        /// <summary>Triangulates the points and the breakline ends, with the breaklines as edges.</summary>
        private void Triangulate()
        {
            if (triangles != null) return;
            var factory = new GeometryFactory();
            var sites = points.Concat(breaklines.SelectMany(b => new[] { b.A, b.B })).Select(p => new CoordinateZ(p.X, p.Y, p.Z)).ToArray();
            Geometry result;
            if (sites.Length < 3)
                result = factory.CreateGeometryCollection();
            else if (breaklines.Count == 0)
            {
                var builder = new DelaunayTriangulationBuilder { Tolerance = 1e-6 };
                builder.SetSites(factory.CreateMultiPointFromCoords(sites));
                result = builder.GetTriangles(factory);
            }
            else
            {
                // Crossing breaklines are noded first, as the triangulation needs edges that only meet at their ends.
                var lines = factory.CreateMultiLineString(breaklines.Select(b => factory.CreateLineString(new Coordinate[] { new CoordinateZ(b.A.X, b.A.Y, b.A.Z), new CoordinateZ(b.B.X, b.B.Y, b.B.Z) })).ToArray());
                var builder = new ConformingDelaunayTriangulationBuilder { Tolerance = 1e-6 };
                builder.SetSites(factory.CreateMultiPointFromCoords(sites));
                builder.Constraints = lines.Union();
                result = builder.GetTriangles(factory);
            }

            var byPlace = new Dictionary<(double, double), TinSurfaceVertex>();
            TinSurfaceVertex Vertex(Coordinate c)
            {
                if (!byPlace.TryGetValue((c.X, c.Y), out var v))
                    byPlace[(c.X, c.Y)] = v = new TinSurfaceVertex(new Point3d(c.X, c.Y, double.IsNaN(c.Z) ? ElevationOnBreaklines(c.X, c.Y) : c.Z));
                return v;
            }
            var list = new List<TinSurfaceTriangle>();
            for (int i = 0; i < result.NumGeometries; i++)
            {
                var ring = ((Polygon)result.GetGeometryN(i)).Shell.Coordinates;
                var (a, b, c) = (Vertex(ring[0]), Vertex(ring[1]), Vertex(ring[2]));
                double cross = (b.Location.X - a.Location.X) * (c.Location.Y - a.Location.Y) - (b.Location.Y - a.Location.Y) * (c.Location.X - a.Location.X);
                if (Math.Abs(cross) < 1e-12) continue;
                list.Add(cross > 0 ? new TinSurfaceTriangle(a, b, c) : new TinSurfaceTriangle(a, c, b));
            }
            vertices = new TinSurfaceVertexCollection(byPlace.Values);
            triangles = new TinSurfaceTriangleCollection(list);
        }

        /// <summary>The elevation of a point that the triangulation added on a breakline: interpolated along the nearest one.</summary>
        private double ElevationOnBreaklines(double x, double y)
        {
            var p = new Point3d(x, y, 0);
            return breaklines.Select(b =>
            {
                var d = new Vector3d(b.B.X - b.A.X, b.B.Y - b.A.Y, 0);
                double t = d.Length == 0 ? 0 : Math.Clamp((p - new Point3d(b.A.X, b.A.Y, 0)).DotProduct(d) / (d.Length * d.Length), 0, 1);
                var q = b.A + (b.B - b.A) * t;
                return (Distance: Math.Sqrt((q.X - x) * (q.X - x) + (q.Y - y) * (q.Y - y)), q.Z);
            }).OrderBy(r => r.Distance).Select(r => r.Z).DefaultIfEmpty(0).First();
        }

        protected override IEnumerable<Point3d> ExtentPoints() => Vertices.Select(v => v.Location);

        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            points.Clear();
            breaklines.Clear();
            foreach (JsonArray p in data["points"] as JsonArray ?? new JsonArray())
                points.Add(new Point3d((double)p[0], (double)p[1], (double)p[2]));
            foreach (JsonArray b in data["breaklines"] as JsonArray ?? new JsonArray())
                for (int i = 0; i + 1 < b.Count; i++)
                    breaklines.Add((ToPoint(b[i]), ToPoint(b[i + 1])));
            vertices = null;
            triangles = null;
        }

        private static Point3d ToPoint(JsonNode n) => new Point3d((double)n[0], (double)n[1], (double)n[2]);

        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            if (points.Count > 0)
                data["points"] = new JsonArray(points.Select(p => (JsonNode)new JsonArray(p.X, p.Y, p.Z)).ToArray());
            if (breaklines.Count > 0)
                data["breaklines"] = new JsonArray(breaklines.Select(b => (JsonNode)new JsonArray(new JsonArray(b.A.X, b.A.Y, b.A.Z), new JsonArray(b.B.X, b.B.Y, b.B.Z))).ToArray());
        }
    }
}
