using Autodesk.AutoCAD.Geometry;

namespace GaebImport.Model.Common
{
    public static class GetMidPointFromTwoPoints
    {
        /// <summary>The point halfway between the two points.</summary>
        public static Point3d GetMidPoint(Point3d p1, Point3d p2) => p1 + (p2 - p1) * 0.5;
    }
}
