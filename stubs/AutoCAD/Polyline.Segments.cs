// Stand-in for Polyline.GetLineSegmentAt / GetArcSegmentAt (Autodesk.AutoCAD.DatabaseServices): the
// segment that starts at a vertex, at the polyline's elevation; an arc turns about +Z for a positive
// bulge and about -Z for a negative one.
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

        public CircularArc3d GetArcSegmentAt(int index)
        {
            var s = Segment(index);
            if (s.Bulge == 0)
                throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "The segment is straight.");
            double angle = 4 * Math.Atan(Math.Abs(s.Bulge));
            double chord = s.A.GetDistanceTo(s.B);
            double radius = chord / (2 * Math.Sin(angle / 2));
            var mid = s.A + (s.B - s.A) / 2;
            double h = radius * Math.Cos(angle / 2);
            var center = mid + (s.B - s.A).GetNormal().GetPerpendicularVector() * (Math.Sign(s.Bulge) * h);
            var reference = s.A - center;
            return new CircularArc3d(new Point3d(center.X, center.Y, Elevation), s.Bulge > 0 ? Vector3d.ZAxis : -Vector3d.ZAxis,
                new Vector3d(reference.X, reference.Y, 0), radius, 0, angle);
        }
    }
}
