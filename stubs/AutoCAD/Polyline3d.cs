// Stand-in for Autodesk.AutoCAD.DatabaseServices.Polyline3d and Polyline2d with their vertices: each vertex
// is an object of its own, owned by its polyline (so the drawing file lists them after it); enumerating a
// polyline gives its vertex ids in order.
using System.Collections;
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract partial class Vertex : Entity
    {
        // A vertex has no default owner: the drawing file always names its polyline.
        protected internal override ObjectId DefaultOwner(Database db) => ObjectId.Null;
    }

    public partial class PolylineVertex3d : Vertex
    {
        public PolylineVertex3d() { }
        public PolylineVertex3d(Point3d position) { Position = position; }
        public Point3d Position { get; set; }
        protected internal override void ReadData(JsonObject data) { base.ReadData(data); Position = data["position"].ToPoint3d(); }
        protected internal override void WriteData(JsonObject data) { base.WriteData(data); data["position"] = Position.ToJson(); }
    }

    public partial class Vertex2d : Vertex
    {
        public Vertex2d() { }
        public Vertex2d(Point3d position, double bulge, double startWidth, double endWidth, double tangent) { Position = position; Bulge = bulge; }
        public Point3d Position { get; set; }
        public double Bulge { get; set; }
        protected internal override void ReadData(JsonObject data) { base.ReadData(data); Position = data["position"].ToPoint3d(); Bulge = (double?)data["bulge"] ?? 0; }
        protected internal override void WriteData(JsonObject data) { base.WriteData(data); data["position"] = Position.ToJson(); if (Bulge != 0) data["bulge"] = Bulge; }
    }

    /// <summary>The common part: vertices owned by the polyline, straight segments between their positions.</summary>
    public abstract partial class VertexPolyline : Curve, IEnumerable
    {
        private bool closed;
        public override bool Closed { get => closed; set => closed = value; }

        private List<ObjectId> VertexIds => Database == null ? new List<ObjectId>()
            : Database.AllObjects.Where(o => o is Vertex && o.OwnerId == ObjectId && !o.IsErased).Select(o => o.ObjectId).OrderBy(id => id.Handle.Value).ToList();
        private List<Point3d> Points => VertexIds.Select(id => id.Target is PolylineVertex3d v ? v.Position : ((Vertex2d)id.Target).Position).ToList();

        protected ObjectId Append(Vertex vertex)
        {
            if (Database == null)
                throw new Runtime.Exception(Runtime.ErrorStatus.NotInDatabase, "Append the polyline to the drawing before its vertices.");
            return Database.AddObject(vertex, ObjectId);
        }

        /// <summary>The vertex ids (as objects, as the host gives them).</summary>
        public IEnumerator GetEnumerator() => VertexIds.GetEnumerator();

        private List<Point3d> Path { get { var p = Points; if (closed && p.Count > 1) p.Add(p[0]); return p; } }
        public override Point3d StartPoint { get => Points.FirstOrDefault(); set { } }
        public override Point3d EndPoint { get => Path.LastOrDefault(); set { } }
        public override double EndParam => Math.Max(0, Path.Count - 1);
        public double Length => GetDistanceAtParameter(EndParam);
        public override Point3d GetPointAtParameter(double param)
        {
            var p = Path;
            if (p.Count < 2) return p.FirstOrDefault();
            int i = Math.Min((int)Math.Floor(param), p.Count - 2);
            return p[i] + (p[i + 1] - p[i]) * (param - i);
        }
        public override double GetDistanceAtParameter(double param)
        {
            var p = Path;
            double d = 0;
            for (int i = 0; i + 1 < p.Count && i < param; i++)
                d += p[i].GetDistanceTo(p[i + 1]) * Math.Min(1, param - i);
            return d;
        }
        public override double GetParameterAtDistance(double dist)
        {
            var p = Path;
            double d = 0;
            for (int i = 0; i + 1 < p.Count; i++)
            {
                double l = p[i].GetDistanceTo(p[i + 1]);
                if (dist <= d + l || i == p.Count - 2) return i + (l == 0 ? 0 : Math.Min(1, (dist - d) / l));
                d += l;
            }
            return 0;
        }
        protected override IEnumerable<Point3d> ExtentPoints() => Points;
        protected internal override void ReadData(JsonObject data) { base.ReadData(data); closed = (bool?)data["closed"] ?? false; }
        protected internal override void WriteData(JsonObject data) { base.WriteData(data); if (closed) data["closed"] = true; }
    }

    public partial class Polyline3d : VertexPolyline
    {
        public ObjectId AppendVertex(PolylineVertex3d vertex) => Append(vertex);
    }

    public partial class Polyline2d : VertexPolyline
    {
        public double Elevation { get; set; }
        public ObjectId AppendVertex(Vertex2d vertex) => Append(vertex);
    }
}
