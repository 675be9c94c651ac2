// Stand-in for AutoCAD.Extensions.DatabaseServices.PolylineExtensions.FilletAt: rounds the corner at a
// vertex of a polyline with an arc of the given radius.
using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.DatabaseServices
{
    public static class PolylineExtensions
    {
        /// <summary>
        /// The vertex becomes two: the arc's start on the segment before it (carrying the bulge) and the
        /// arc's end on the segment after it, each at R·tan(deflection/2) from the corner, so the vertices
        /// after it move up by one. The arc turns clockwise where <paramref name="clockwise"/> is set,
        /// counter-clockwise otherwise; the segments are not checked to be long enough.
        /// </summary>
        public static void FilletAt(this Polyline polyline, int index, double radius, bool clockwise)
        {
            var corner = polyline.GetPoint2dAt(index);
            var before = (corner - polyline.GetPoint2dAt(index - 1)).GetNormal();
            var after = (polyline.GetPoint2dAt(index + 1) - corner).GetNormal();
            double deflection = before.GetAngleTo(after);
            double tangent = radius * Math.Tan(deflection / 2);
            double bulge = Math.Tan(deflection / 4) * (clockwise ? -1 : 1);
            double bulgeAfter = polyline.GetBulgeAt(index);
            polyline.SetPointAt(index, corner - before * tangent);
            polyline.SetBulgeAt(index, bulge);
            polyline.AddVertexAt(index + 1, corner + after * tangent, bulgeAfter, 0, 0);
        }
    }
}
