// Stand-in for AutoCAD's Point3d.DistanceTo: the distance in space to another point.
namespace Autodesk.AutoCAD.Geometry
{
    public partial struct Point3d
    {
        public double DistanceTo(Point3d point) => GetDistanceTo(point);
    }
}
