// Stand-in for Polyline.GetLineSegmentAt (Autodesk.AutoCAD.DatabaseServices): the straight segment that
// starts at a vertex, at the polyline's elevation.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Polyline
    {
        public LineSegment3d GetLineSegmentAt(int index)
        {
            var (a, b, _) = Segment(index);
            return new LineSegment3d(new Point3d(a.X, a.Y, Elevation), new Point3d(b.X, b.Y, Elevation));
        }
    }
}
