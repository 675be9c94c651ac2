// Stand-in for the geometry members intersections call (Autodesk.AutoCAD.Geometry): Point3d.DistanceTo,
// Vector3d.MultiplyBy, Matrix3d.PlaneToWorld and CoordinateSystem3d (CircularArc3d.IntersectWith is in CircularArc3d.cs).

namespace Autodesk.AutoCAD.Geometry
{
    public struct CoordinateSystem3d
    {
        public CoordinateSystem3d(Vector3d zAxis) { Zaxis = zAxis; }
        public Vector3d Zaxis { get; }
    }

    public partial struct Point3d
    {
        public double DistanceTo(Point3d point) => GetDistanceTo(point);
    }

    public partial struct Vector3d
    {
        public Vector3d MultiplyBy(double value) => this * value;
    }

    public partial struct Matrix3d
    {
        /// <summary>The frame the matrix maps the world axes to (its Z axis).</summary>
        public CoordinateSystem3d CoordinateSystem3d => new CoordinateSystem3d(Apply(Vector3d.ZAxis).GetNormal());

        /// <summary>From the plane's own coordinates (x, y in the plane, z along its normal) to the world.</summary>
        public static Matrix3d PlaneToWorld(Plane plane)
        {
            var z = plane.Normal;
            var x = z.GetPerpendicularVector();
            var y = z.CrossProduct(x);
            var o = plane.PointOnPlane;
            return new Matrix3d(new[] { x.X, y.X, z.X, o.X, x.Y, y.Y, z.Y, o.Y, x.Z, y.Z, z.Z, o.Z, 0, 0, 0, 1.0 });
        }
    }
}
