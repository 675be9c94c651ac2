// Stand-in for Polyline.GetArcSegmentAt: the arc of a bulged segment, through its start, middle and end.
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
            return new CircularArc3d(GetPointAtParameter(index), GetPointAtParameter(index + 0.5), GetPointAtParameter(index + 1));
        }
    }
}
