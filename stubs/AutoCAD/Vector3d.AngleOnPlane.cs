// Stand-in for AutoCAD's Vector3d.AngleOnPlane: the angle of the vector projected onto the plane, measured
// from the plane's X axis (chosen by the arbitrary axis rule from its normal) about its normal.
namespace Autodesk.AutoCAD.Geometry
{
    public partial struct Vector3d
    {
        public double AngleOnPlane(Plane plane)
        {
            var n = plane.Normal;
            var x = (Math.Abs(n.X) < 1.0 / 64 && Math.Abs(n.Y) < 1.0 / 64 ? YAxis.CrossProduct(n) : ZAxis.CrossProduct(n)).GetNormal();
            var y = n.CrossProduct(x);
            double a = Math.Atan2(DotProduct(y), DotProduct(x));
            return a < 0 ? a + 2 * Math.PI : a;
        }
    }
}
