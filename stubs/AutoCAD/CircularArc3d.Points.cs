// Stand-in for the end points of a CircularArc3d: its angles turned from the reference vector about the normal.
namespace Autodesk.AutoCAD.Geometry
{
    public partial class CircularArc3d
    {
        public Point3d StartPoint => PointAt(StartAngle);
        public Point3d EndPoint => PointAt(EndAngle);
        private Point3d PointAt(double angle) => Center + ReferenceVector.RotateBy(angle, Normal) * Radius;
    }
}
