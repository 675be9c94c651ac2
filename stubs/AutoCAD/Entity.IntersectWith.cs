// Stand-in for Entity.IntersectWith (Autodesk.AutoCAD.DatabaseServices) and Curve.ReverseCurve: the
// points where two curves meet, in plan. Each curve is broken into straight and circular pieces (lines,
// arcs and circles exactly; other curves give their own pieces), which are cut
// analytically, touching pieces included; an extended line is unbounded, an extended arc a full circle.
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum Intersect { OnBothOperands = 0, ExtendThis = 1, ExtendArgument = 2, ExtendBoth = 3 }

    /// <summary>A straight piece (Start + t Direction, t in [From, To]) or a counter-clockwise arc.</summary>
    internal sealed class CurvePiece
    {
        public const double Tolerance = 1e-6;
        public bool IsArc;
        public Point2d Start, Center;
        public Vector2d Direction;
        public double From, To, Radius, StartAngle, Sweep;

        public static CurvePiece Segment(Point2d a, Point2d b, bool extend = false)
        {
            var d = b - a;
            return new CurvePiece { Start = a, Direction = d.GetNormal(), From = extend ? double.NegativeInfinity : 0, To = extend ? double.PositiveInfinity : d.Length };
        }

        public static CurvePiece Ray(Point2d a, Vector2d direction) =>
            new CurvePiece { Start = a, Direction = direction.GetNormal(), From = 0, To = double.PositiveInfinity };

        public static CurvePiece Arc(Point2d center, double radius, double startAngle, double sweep) =>
            new CurvePiece { IsArc = true, Center = center, Radius = radius, StartAngle = startAngle, Sweep = sweep };

        private bool Contains(Point2d p)
        {
            if (!IsArc)
            {
                double t = (p - Start).DotProduct(Direction);
                return t >= From - Tolerance && t <= To + Tolerance;
            }
            if (Sweep >= 2 * Math.PI - 1e-12) return true;
            double a = Math.Atan2(p.Y - Center.Y, p.X - Center.X) - StartAngle;
            a -= 2 * Math.PI * Math.Floor(a / (2 * Math.PI));
            double slack = Tolerance / Radius;
            return a <= Sweep + slack || a >= 2 * Math.PI - slack;
        }

        private static double Cross(Vector2d a, Vector2d b) => a.X * b.Y - a.Y * b.X;

        /// <summary>The points of both pieces, the touching point once.</summary>
        public static IEnumerable<Point2d> Cut(CurvePiece p, CurvePiece q)
        {
            IEnumerable<Point2d> candidates;
            if (!p.IsArc && !q.IsArc)
            {
                double c = Cross(p.Direction, q.Direction);
                candidates = Math.Abs(c) < 1e-12 ? Enumerable.Empty<Point2d>() : new[] { p.Start + p.Direction * (Cross(q.Start - p.Start, q.Direction) / c) };
            }
            else if (p.IsArc && q.IsArc)
                candidates = CircleCircle(p, q);
            else
                candidates = p.IsArc ? LineCircle(q, p) : LineCircle(p, q);
            return candidates.Where(x => p.Contains(x) && q.Contains(x)).ToList();
        }

        private static IEnumerable<Point2d> LineCircle(CurvePiece line, CurvePiece circle)
        {
            var foot = line.Start + line.Direction * (circle.Center - line.Start).DotProduct(line.Direction);
            double h = foot.GetDistanceTo(circle.Center);
            if (h > circle.Radius + Tolerance) yield break;
            if (Math.Abs(h - circle.Radius) <= Tolerance)
            {
                yield return foot;
                yield break;
            }
            double s = Math.Sqrt(circle.Radius * circle.Radius - h * h);
            yield return foot - line.Direction * s;
            yield return foot + line.Direction * s;
        }

        private static IEnumerable<Point2d> CircleCircle(CurvePiece a, CurvePiece b)
        {
            double d = a.Center.GetDistanceTo(b.Center);
            if (d < 1e-12 || d > a.Radius + b.Radius + Tolerance || d < Math.Abs(a.Radius - b.Radius) - Tolerance) yield break;
            var u = (b.Center - a.Center) / d;
            double x = (a.Radius * a.Radius - b.Radius * b.Radius + d * d) / (2 * d);
            double h2 = a.Radius * a.Radius - x * x;
            var mid = a.Center + u * x;
            if (Math.Abs(d - a.Radius - b.Radius) <= Tolerance || Math.Abs(d - Math.Abs(a.Radius - b.Radius)) <= Tolerance || h2 <= 0)
            {
                yield return mid;
                yield break;
            }
            var n = u.GetPerpendicularVector() * Math.Sqrt(h2);
            yield return mid + n;
            yield return mid - n;
        }

        /// <summary>All points where the two lists of pieces meet, each once.</summary>
        public static List<Point2d> Cut(IEnumerable<CurvePiece> a, IEnumerable<CurvePiece> b)
        {
            var points = new List<Point2d>();
            var second = b.ToList();
            foreach (var p in a)
                foreach (var q in second)
                    foreach (var x in Cut(p, q))
                        if (!points.Any(o => o.GetDistanceTo(x) <= 10 * Tolerance))
                            points.Add(x);
            return points;
        }
    }

    public abstract partial class Entity
    {
        public void IntersectWith(Entity entityPointer, Intersect intersectType, Point3dCollection points, IntPtr thisGraphicSystemMarker, IntPtr otherGraphicSystemMarker)
        {
            bool extendThis = intersectType == Intersect.ExtendThis || intersectType == Intersect.ExtendBoth;
            bool extendOther = intersectType == Intersect.ExtendArgument || intersectType == Intersect.ExtendBoth;
            // Only lines, arcs and circles are handled here (other curves throw NotImplementedYet
            // from Pieces), and an entity that is not a curve adds no points, whereas AutoCAD
            // intersects other entity types too.
            var mine = (this as Curve)?.Pieces(extendThis) ?? Enumerable.Empty<CurvePiece>();
            var other = (entityPointer as Curve)?.Pieces(extendOther) ?? Enumerable.Empty<CurvePiece>();
            // Points are found in plan and written with Z = 0, whereas AutoCAD intersects the
            // curves in 3D and keeps their elevation.
            foreach (var p in CurvePiece.Cut(mine, other))
                points.Add(new Point3d(p.X, p.Y, 0));
        }
    }

    public abstract partial class Curve
    {
        /// <summary>The curve as straight and circular pieces; extended, as the unbounded curve.</summary>
        internal virtual IEnumerable<CurvePiece> Pieces(bool extend)
        {
            switch (this)
            {
                case Line line:
                    return new[] { CurvePiece.Segment(line.StartPoint.Convert2d(), line.EndPoint.Convert2d(), extend) };
                case Arc arc:
                    return new[] { CurvePiece.Arc(arc.Center.Convert2d(), arc.Radius, arc.StartAngle, extend ? 2 * Math.PI : arc.TotalAngle) };
                case Circle circle:
                    return new[] { CurvePiece.Arc(circle.Center.Convert2d(), circle.Radius, 0, 2 * Math.PI) };
                default:
                    throw new Runtime.Exception(ErrorStatus.NotImplementedYet, "Intersection with " + GetType().Name);
            }
        }

        public virtual void ReverseCurve()
        {
            // Only a Line is reversed in this stub and any other curve throws, unlike AutoCAD,
            // where arcs, polylines and other curves reverse too.
            if (this is not Line line)
                throw new Runtime.Exception(ErrorStatus.NotImplementedYet, "Reversing a " + GetType().Name);
            (line.StartPoint, line.EndPoint) = (line.EndPoint, line.StartPoint);
        }
    }
}
