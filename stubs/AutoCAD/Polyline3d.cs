// Stand-in for AutoCAD's 3D polylines (Polyline3d) and the vertex polylines (see Polyline2d.cs): as in
// the host, the vertices are objects of their own owned by the polyline (the drawing file names the
// polyline as their owner), and the polyline enumerates their ids. Segments are straight.
using System.Collections;
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract partial class Vertex : Entity
    {
        public Point3d Position { get; set; }
        protected override IEnumerable<Point3d> ExtentPoints() => new[] { Position };
        protected internal override void ReadData(JsonObject data) { base.ReadData(data); Position = data["position"].ToPoint3d(); }
        protected internal override void WriteData(JsonObject data) { base.WriteData(data); data["position"] = Position.ToJson(); }
    }

    public partial class PolylineVertex3d : Vertex { }

    /// <summary>The common part of Polyline2d and Polyline3d: a chain of vertex objects.</summary>
    public abstract partial class VertexPolyline : Curve, IEnumerable
    {
        private bool closed;
        public override bool Closed { get => closed; set => closed = value; }

        /// <summary>The live vertices the polyline owns, in order.</summary>
        private IEnumerable<Vertex> Vertices => Database == null ? Enumerable.Empty<Vertex>()
            : Database.AllObjects.OfType<Vertex>().Where(v => v.OwnerId == ObjectId && !v.IsErased).OrderBy(v => v.Handle.Value);

        private List<Point3d> Points => Vertices.Select(VertexPoint).ToList();

        protected virtual Point3d VertexPoint(Vertex v) => v.Position;

        private List<(Point3d A, Point3d B)> Segments
        {
            get
            {
                var p = Points;
                var s = Enumerable.Range(0, Math.Max(0, p.Count - 1)).Select(i => (p[i], p[i + 1])).ToList();
                if (closed && p.Count > 2) s.Add((p[^1], p[0]));
                return s;
            }
        }

        public double Length => Segments.Sum(s => s.A.GetDistanceTo(s.B));
        public override Point3d StartPoint { get => Points.FirstOrDefault(); set { } }
        public override Point3d EndPoint { get => closed ? StartPoint : Points.LastOrDefault(); set { } }
        public override double EndParam => Segments.Count;
        public override Point3d GetPointAtParameter(double param)
        {
            var s = Segments;
            if (s.Count == 0) return StartPoint;
            int i = Math.Clamp((int)Math.Floor(param), 0, s.Count - 1);
            return s[i].A + (s[i].B - s[i].A) * (param - i);
        }
        public override double GetDistanceAtParameter(double param)
        {
            var s = Segments;
            int i = Math.Clamp((int)Math.Floor(param), 0, Math.Max(0, s.Count - 1));
            return s.Take(i).Sum(x => x.A.GetDistanceTo(x.B)) + (s.Count == 0 ? 0 : s[i].A.GetDistanceTo(s[i].B) * (param - i));
        }
        public override double GetParameterAtDistance(double dist)
        {
            var s = Segments;
            double d = 0;
            for (int i = 0; i < s.Count; i++)
            {
                double l = s[i].A.GetDistanceTo(s[i].B);
                if (dist <= d + l || i == s.Count - 1) return i + (l == 0 ? 0 : Math.Min(1, (dist - d) / l));
                d += l;
            }
            return 0;
        }

        /// <summary>The ids of the vertices, in order.</summary>
        public IEnumerator GetEnumerator() => Vertices.Select(v => v.ObjectId).ToList().GetEnumerator();

        protected internal override void ReadData(JsonObject data) { base.ReadData(data); closed = (bool?)data["closed"] ?? false; }
        protected internal override void WriteData(JsonObject data) { base.WriteData(data); if (closed) data["closed"] = true; }
    }

    public partial class Polyline3d : VertexPolyline { }
}
