// Stand-in for Civil 3D feature lines (Autodesk.Civil.DatabaseServices.FeatureLine): a named 3D line of
// points joined by straight or arc segments (bulges), made from a polyline, with elevations that can be
// taken from a surface. Like every Civil entity it is a curve (in plan, along its base curve).
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.Civil.DatabaseServices
{
    public partial class FeatureLine : Curve
    {
        private readonly List<(Point3d Point, double Bulge)> points = new List<(Point3d, double)>();

        public string Name { get; set; } = string.Empty;

        /// <summary>A feature line of the polyline's points, arcs and elevation, on its layer, in the polyline's space.</summary>
        public static ObjectId Create(string featureLineName, ObjectId entityId)
        {
            var polyline = entityId.Target as Polyline
                ?? throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.InvalidInput, "A feature line is made from a polyline.");
            var line = new FeatureLine { Name = featureLineName, Layer = polyline.Layer };
            for (int i = 0; i < polyline.NumberOfVertices; i++)
                line.points.Add((polyline.GetPoint3dAt(i), polyline.GetBulgeAt(i)));
            var db = polyline.Database;
            var id = db.AddObject(line, polyline.OwnerId);
            db.TransactionManager.TopTransaction?.AddNewlyCreatedDBObject(line, true);
            return id;
        }

        /// <summary>Each point takes the surface's elevation there.</summary>
        public void AssignElevationsFromSurface(ObjectId surfaceId, bool addIntermediateGradeBreaks)
        {
            var surface = (TinSurface)surfaceId.Target;
            Database?.TransactionManager.TopTransaction?.Snapshot(this);
            for (int i = 0; i < points.Count; i++)
            {
                var p = points[i].Point;
                points[i] = (new Point3d(p.X, p.Y, surface.FindElevationAtXY(p.X, p.Y)), points[i].Bulge);
            }
        }

        public override Point3d StartPoint { get => points.FirstOrDefault().Point; set { } }
        public override Point3d EndPoint { get => points.LastOrDefault().Point; set { } }
        public override double EndParam => BaseCurve.EndParam;
        public override Point3d GetPointAtParameter(double param) => BaseCurve.GetPointAtParameter(param);
        public override double GetDistanceAtParameter(double param) => BaseCurve.GetDistanceAtParameter(param);
        public override double GetParameterAtDistance(double dist) => BaseCurve.GetParameterAtDistance(dist);

        protected override IEnumerable<Point3d> ExtentPoints() => points.Select(p => p.Point);

        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            Name = (string)data["name"] ?? string.Empty;
            points.Clear();
            foreach (JsonArray p in data["points"] as JsonArray ?? new JsonArray())
                points.Add((new Point3d((double)p[0], (double)p[1], (double)p[2]), p.Count > 3 ? (double)p[3] : 0));
        }

        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["name"] = Name;
            data["points"] = new JsonArray(points.Select(p => (JsonNode)new JsonArray(p.Point.X, p.Point.Y, p.Point.Z, p.Bulge)).ToArray());
        }
    }
}
