// Stand-in for Point3d.DistanceTo: the distance between two points in space.
namespace Autodesk.AutoCAD.Geometry
{
    public partial struct Point3d
    {
        public double DistanceTo(Point3d point) => GetDistanceTo(point);
    }
}
