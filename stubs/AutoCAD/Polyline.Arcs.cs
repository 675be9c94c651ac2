// Stand-in for Polyline.GetArcSegmentAt: the arc of a bulged segment, as the host gives it (normal
// along z for a counter-clockwise bulge, against z for a clockwise one; angles from the x axis).
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Polyline
    {
        public CircularArc3d GetArcSegmentAt(int index)
        {
            if (GetSegmentType(index) != SegmentType.Arc)
                throw new Runtime.Exception(ErrorStatus.InvalidInput, "Segment " + index + " is no arc.");
            var a = GetPoint3dAt(index);
            var b = GetPoint3dAt((index + 1) % NumberOfVertices);
            double bulge = GetBulgeAt(index);
            double angle = 4 * Math.Atan(Math.Abs(bulge));
            double chord = a.GetDistanceTo(b);
            double radius = chord / (2 * Math.Sin(angle / 2));
            var normal = bulge > 0 ? Vector3d.ZAxis : -Vector3d.ZAxis;
            var mid = a + (b - a) * 0.5;
            var toCenter = normal.CrossProduct(b - a).GetNormal() * (radius * Math.Cos(angle / 2));
            var center = mid + toCenter;
            var reference = (a - center).GetNormal();
            return new CircularArc3d(center, normal, reference, radius, 0, angle);
        }
    }
}
