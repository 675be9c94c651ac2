// Stand-in for Civil 3D's feature lines (Autodesk.Civil.DatabaseServices.FeatureLine): a 3D chain of
// elevation points; lengths and points along it are taken in 3D.
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil
{
    public enum FeatureLinePointType { PIPoint = 1, ElevationPoint = 2, AllPoints = 3 }
}

namespace Autodesk.Civil.DatabaseServices
{
    public partial class FeatureLine : Entity
    {
        private readonly List<Point3d> points = new List<Point3d>();
        public bool Closed => points.Count > 2 && points[0].IsEqualTo(points[^1]);

        private IEnumerable<(Point3d A, Point3d B)> Segments => points.Zip(points.Skip(1));

        public double Length3D => Segments.Sum(s => s.A.GetDistanceTo(s.B));

        public Point3d GetPointAtDist(double distance)
        {
            double d = 0;
            foreach (var (a, b) in Segments)
            {
                double l = a.GetDistanceTo(b);
                if (distance <= d + l) return l == 0 ? a : a + (b - a) * ((distance - d) / l);
                d += l;
            }
            return points.LastOrDefault();
        }

        /// <summary>All points of the line are its PI and elevation points here.</summary>
        public Point3dCollection GetPoints(FeatureLinePointType type) => new Point3dCollection(points);

        /// <summary>The line's plan form: a polyline through its points at the first point's elevation (not in the database).</summary>
        public Curve BaseCurve
        {
            get
            {
                var polyline = new Polyline { Elevation = points.FirstOrDefault().Z, Layer = Layer };
                var open = Closed ? points.Take(points.Count - 1).ToList() : points;
                for (int i = 0; i < open.Count; i++) polyline.AddVertexAt(i, new Point2d(open[i].X, open[i].Y), 0, 0, 0);
                polyline.Closed = Closed;
                return polyline;
            }
        }

        protected override IEnumerable<Point3d> ExtentPoints() => points;

        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            points.Clear();
            foreach (JsonArray p in data["points"] as JsonArray ?? new JsonArray())
                points.Add(p.ToPoint3d());
        }

        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["points"] = new JsonArray(points.Select(p => (JsonNode)p.ToJson()).ToArray());
        }
    }
}
