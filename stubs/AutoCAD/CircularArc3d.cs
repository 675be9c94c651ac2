// Stand-in for AutoCAD's CircularArc3d (Autodesk.AutoCAD.Geometry): a circle by centre, normal and radius,
// or the arc in the XY plane through three points. The arc's normal points so that it runs
// counter-clockwise about it from the first point (+Z or -Z); the reference vector points from the centre
// to the first point, StartAngle is 0 and EndAngle the swept angle; EvaluatePoint takes an angle.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.Geometry
{
    public partial class CircularArc3d
    {
        public CircularArc3d(Point3d center, Vector3d normal, double radius) { Center = center; Normal = normal; Radius = radius; }

        public CircularArc3d(Point3d startPoint, Point3d pointOnArc, Point3d endPoint)
        {
            double ax = startPoint.X, ay = startPoint.Y, bx = pointOnArc.X, by = pointOnArc.Y, cx = endPoint.X, cy = endPoint.Y;
            double d = 2 * (ax * (by - cy) + bx * (cy - ay) + cx * (ay - by));
            if (Math.Abs(d) < 1e-12) throw new ArgumentException("The three points lie on a line.");
            Center = new Point3d(((ax * ax + ay * ay) * (by - cy) + (bx * bx + by * by) * (cy - ay) + (cx * cx + cy * cy) * (ay - by)) / d,
                ((ax * ax + ay * ay) * (cx - bx) + (bx * bx + by * by) * (ax - cx) + (cx * cx + cy * cy) * (bx - ax)) / d, startPoint.Z);
            Radius = Center.GetDistanceTo(startPoint);
            // d > 0 when the three points turn counter-clockwise.
            Normal = d > 0 ? Vector3d.ZAxis : -Vector3d.ZAxis;
            ReferenceVector = (startPoint - Center).GetNormal();
            double Angle(Point3d p) { double a = Math.Atan2(p.Y - Center.Y, p.X - Center.X) - Math.Atan2(ReferenceVector.Y, ReferenceVector.X); a *= Math.Sign(Normal.Z); while (a < 0) a += 2 * Math.PI; return a; }
            StartAngle = 0;
            EndAngle = Angle(endPoint);
        }

        public Point3d Center { get; }
        public Vector3d Normal { get; }
        public double Radius { get; }
        public Vector3d ReferenceVector { get; }
        public double StartAngle { get; }
        public double EndAngle { get; }
        public Point3d StartPoint => EvaluatePoint(StartAngle);
        public Point3d EndPoint => EvaluatePoint(EndAngle);

        /// <summary>The point at the angle, turned from the reference vector about the normal.</summary>
        public Point3d EvaluatePoint(double angle) => Center + ReferenceVector.RotateBy(angle, Normal) * Radius;

        /// <summary>The points where the two circles meet, in plan; null where they do not.</summary>
        public Point3d[] IntersectWith(CircularArc3d other)
        {
            var points = CurvePiece.Cut(new[] { CurvePiece.Arc(Center.Convert2d(), Radius, 0, 2 * Math.PI) },
                new[] { CurvePiece.Arc(other.Center.Convert2d(), other.Radius, 0, 2 * Math.PI) });
            return points.Count == 0 ? null : points.Select(p => new Point3d(p.X, p.Y, Center.Z)).ToArray();
        }
    }
}
