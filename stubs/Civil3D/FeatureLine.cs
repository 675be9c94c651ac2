// Stand-in for Autodesk.Civil.DatabaseServices.FeatureLine: a line through points in space. Its base
// curve is the polyline through them in plan (at the first point's elevation).
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil.DatabaseServices
{
    public partial class FeatureLine : Curve
    {
        private List<Point3d> points = new List<Point3d>();
        public string Name { get; set; }

        public Curve BaseCurve
        {
            get
            {
                var polyline = new Polyline { Layer = Layer, Elevation = points.FirstOrDefault().Z };
                for (int i = 0; i < points.Count; i++) polyline.AddVertexAt(i, new Point2d(points[i].X, points[i].Y), 0, 0, 0);
                return polyline;
            }
        }

        public override Point3d StartPoint { get => points.FirstOrDefault(); set { } }
        public override Point3d EndPoint { get => points.LastOrDefault(); set { } }
        public override double EndParam => BaseCurve.EndParam;
        public override Point3d GetPointAtParameter(double param) => BaseCurve.GetPointAtParameter(param);
        public override double GetDistanceAtParameter(double param) => BaseCurve.GetDistanceAtParameter(param);
        public override double GetParameterAtDistance(double dist) => BaseCurve.GetParameterAtDistance(dist);
        protected override IEnumerable<Point3d> ExtentPoints() => points;

        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            Name = (string)data["name"];
            points = (data["points"] as JsonArray ?? new JsonArray()).Select(p => p.ToPoint3d()).ToList();
        }

        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["name"] = Name;
            data["points"] = new JsonArray(points.Select(p => (JsonNode)p.ToJson()).ToArray());
        }
    }
}
