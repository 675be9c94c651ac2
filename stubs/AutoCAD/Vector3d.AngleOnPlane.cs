// Stand-in for Vector3d.AngleOnPlane: the angle of the vector's projection on the plane, counter-clockwise
// about the plane's normal from the plane's x axis (the world x axis where the normal is z).
namespace Autodesk.AutoCAD.Geometry
{
    public partial struct Vector3d
    {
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
