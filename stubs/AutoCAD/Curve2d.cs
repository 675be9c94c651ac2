// Stand-in for the curve classes of Autodesk.AutoCAD.Geometry: straight segments and circular arcs in the
// plane (hatch loop curves) and straight segments in space (polyline segments; the arcs in space are in
// CircularArc3d.cs). A plane arc runs counter-clockwise from StartAngle to EndAngle, measured from the
// x axis; EvaluatePoint takes an angle.
namespace Autodesk.AutoCAD.Geometry
{
    public abstract partial class Curve2d
    {
        public abstract Point2d StartPoint { get; }
        public abstract Point2d EndPoint { get; }
    }

    public partial class LineSegment2d : Curve2d
    {
        public LineSegment2d(Point2d start, Point2d end) { StartPoint = start; EndPoint = end; }
        public override Point2d StartPoint { get; }
        public override Point2d EndPoint { get; }
    }

    public partial class CircularArc2d : Curve2d
    {
        /// <summary>A full circle.</summary>
        public CircularArc2d(Point2d center, double radius) : this(center, radius, 0, 2 * Math.PI) { }
        public CircularArc2d(Point2d center, double radius, double startAngle, double endAngle)
        {
            Center = center; Radius = radius; StartAngle = startAngle; EndAngle = endAngle;
        }
        public Point2d Center { get; }
        public double Radius { get; }
        public double StartAngle { get; }
        public double EndAngle { get; }
        public Point2d EvaluatePoint(double angle) => Center + Vector2d.XAxis.RotateBy(angle) * Radius;
        public override Point2d StartPoint => EvaluatePoint(StartAngle);
        public override Point2d EndPoint => EvaluatePoint(EndAngle);
    }

    public partial class LineSegment3d
    {
        public LineSegment3d(Point3d start, Point3d end) { StartPoint = start; EndPoint = end; }
        public Point3d StartPoint { get; }
        public Point3d EndPoint { get; }
    }
}
