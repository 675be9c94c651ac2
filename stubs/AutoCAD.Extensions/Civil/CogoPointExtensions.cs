// Stand-in for the helper library's Cogo point lookup: the point of the drawing at a location, compared
// in plan.
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

namespace AutoCAD.Extensions.Civil.DatabaseServices
{
    public static class CogoPointExtensions
    {
        /// <summary>The first Cogo point at the location (in plan, within a millimetre); null if there is none.</summary>
        public static CogoPoint ContainsCogoPtWithLoc(this CivilDocument doc, Point3d location) => ContainsCogoPtWithLocWithTolerance(doc, location, 1e-3);

        /// <summary>The first Cogo point within the distance of the location in plan; null if there is none.</summary>
        public static CogoPoint ContainsCogoPtWithLocWithTolerance(this CivilDocument doc, Point3d location, double tolerance) =>
            doc.CogoPoints.Select(id => (CogoPoint)id.Target)
                .FirstOrDefault(p => Math.Sqrt((p.Location.X - location.X) * (p.Location.X - location.X) + (p.Location.Y - location.Y) * (p.Location.Y - location.Y)) <= tolerance);
    }
}
