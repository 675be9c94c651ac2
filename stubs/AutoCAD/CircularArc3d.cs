// Stand-in for AutoCAD's CircularArc3d (Autodesk.AutoCAD.Geometry): the arc in the XY plane through three
// points (centre, normal and radius are declared beside IntersectWith). Its normal points so that the arc runs counter-clockwise about it from the first point (+Z or
// -Z); the reference vector points from the centre to the first point, StartAngle is 0 and EndAngle the
// swept angle.
namespace Autodesk.AutoCAD.Geometry
{
    public partial class CircularArc3d
    {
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

        public Vector3d ReferenceVector { get; }
        public double StartAngle { get; }
        public double EndAngle { get; }
    }
}
