// Stand-in for Autodesk.AutoCAD.Geometry.CircularArc3d: a counter-clockwise arc about its normal, its
// angles measured from its reference vector.
namespace Autodesk.AutoCAD.Geometry
{
    public partial class CircularArc3d
    {
        public CircularArc3d(Point3d center, Vector3d normal, Vector3d referenceVector, double radius, double startAngle, double endAngle)
        {
            Center = center; Normal = normal; ReferenceVector = referenceVector; Radius = radius; StartAngle = startAngle; EndAngle = endAngle;
        }

        public Point3d Center { get; }
        public Vector3d Normal { get; }
        public Vector3d ReferenceVector { get; }
        public double Radius { get; }
        public double StartAngle { get; }
        public double EndAngle { get; }
        public Point3d StartPoint => PointAt(StartAngle);
        public Point3d EndPoint => PointAt(EndAngle);

        private Point3d PointAt(double angle) => Center + ReferenceVector.GetNormal().RotateBy(angle, Normal) * Radius;
    }

    public partial struct Vector3d
    {
        /// <summary>The angle of the vector's projection on the plane, from the plane's x axis (the world x axis projected), counter-clockwise about the normal.</summary>
        public double AngleOnPlane(Plane plane)
        {
            var n = plane.Normal;
            var xAxis = Math.Abs(n.X) < 1e-12 && Math.Abs(n.Y) < 1e-12 ? XAxis : n.CrossProduct(ZAxis).GetNormal();
            var p = this - n * DotProduct(n);
            if (p.Length < 1e-12) return 0;
            double a = Math.Atan2(n.CrossProduct(xAxis).DotProduct(p), xAxis.DotProduct(p));
            return a < 0 ? a + 2 * Math.PI : a;
        }
    }
}
