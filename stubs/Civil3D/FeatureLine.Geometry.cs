// Stand-in for the geometry of a feature line: its 3D length and points along it, its points and its
// plan form (base curve), segment by segment (arcs by their bulges, the elevation changing evenly).
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil
{
    public enum FeatureLinePointType { ElevationPoint = 2 }
}

namespace Autodesk.Civil.DatabaseServices
{
    public partial class FeatureLine
    {
        public override bool Closed { get => points.Count > 2 && points[0].Point.IsEqualTo(points[^1].Point); set { } }

        /// <summary>The plan form: a polyline of the points and bulges at the first point's elevation (not in the database).</summary>
        public Curve BaseCurve
        {
            get
            {
                var polyline = new Polyline { Elevation = points.Count > 0 ? points[0].Point.Z : 0, Layer = Layer };
                for (int i = 0; i < points.Count; i++) polyline.AddVertexAt(i, new Point2d(points[i].Point.X, points[i].Point.Y), points[i].Bulge, 0, 0);
                return polyline;
            }
        }

        /// <summary>Each segment's length: its plan length with its rise.</summary>
        private List<double> SegmentLengths(Polyline plan) => Enumerable.Range(0, Math.Max(0, points.Count - 1)).Select(i =>
        {
            double l = plan.GetDistanceAtParameter(i + 1) - plan.GetDistanceAtParameter(i);
            double dz = points[i + 1].Point.Z - points[i].Point.Z;
            return Math.Sqrt(l * l + dz * dz);
        }).ToList();

        public double Length3D => SegmentLengths((Polyline)BaseCurve).Sum();

        public override Point3d GetPointAtDist(double distance)
        {
            var plan = (Polyline)BaseCurve;
            var lengths = SegmentLengths(plan);
            double d = 0;
            for (int i = 0; i < lengths.Count; i++)
            {
                if (distance <= d + lengths[i] || i == lengths.Count - 1)
                {
                    double t = lengths[i] == 0 ? 0 : Math.Clamp((distance - d) / lengths[i], 0, 1);
                    var p = plan.GetPointAtParameter(i + t);
                    return new Point3d(p.X, p.Y, points[i].Point.Z + (points[i + 1].Point.Z - points[i].Point.Z) * t);
                }
                d += lengths[i];
            }
            return points.Count > 0 ? points[0].Point : Point3d.Origin;
        }

        /// <summary>The points of the line (every point is a PI and an elevation point here).</summary>
        public Point3dCollection GetPoints(FeatureLinePointType type) => new Point3dCollection(points.Select(p => p.Point));
    }
}
