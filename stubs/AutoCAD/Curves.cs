// Stand-in for AutoCAD's curves and text: Line, Arc, Circle, Polyline (with bulges) and DBText, with real
// geometry: parameters, distances, points, closest points, derivatives and areas.
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract partial class Curve : Entity
    {
        public abstract Point3d StartPoint { get; set; }
        public abstract Point3d EndPoint { get; set; }
        public virtual double StartParam => 0;
        public abstract double EndParam { get; }
        public virtual bool Closed { get => StartPoint.IsEqualTo(EndPoint); set { } }
        public virtual bool IsPeriodic => false;
        public virtual bool IsPlanar => true;
        public virtual double Area => 0;

        public abstract Point3d GetPointAtParameter(double param);
        public abstract double GetDistanceAtParameter(double param);
        public abstract double GetParameterAtDistance(double dist);
        public virtual Point3d GetPointAtDist(double dist) => GetPointAtParameter(GetParameterAtDistance(dist));
        public virtual double GetDistAtPoint(Point3d point) => GetDistanceAtParameter(GetParameterAtPoint(point));
        public virtual double GetParameterAtPoint(Point3d point)
        {
            var closest = GetClosestParameter(point);
            // The point is checked in plan only, so a point at another elevation still passes;
            // AutoCAD's Curve measures the distance in space before it throws.
            if (GetPointAtParameter(closest).DistanceTo2d(point) > 1e-6)
                throw new Runtime.Exception(ErrorStatus.InvalidInput, "The point is not on the curve.");
            return closest;
        }
        public virtual Vector3d GetFirstDerivative(double param)
        {
            // Derivatives here are finite differences over a step of at least 1e-7, so they are
            // approximate and one-sided at the ends of the curve; AutoCAD evaluates them from the
            // curve's geometry.
            double h = Math.Max(1e-7, (EndParam - StartParam) * 1e-7);
            double a = Math.Max(StartParam, param - h), b = Math.Min(EndParam, param + h);
            return (GetPointAtParameter(b) - GetPointAtParameter(a)) / (b - a);
        }
        public Vector3d GetFirstDerivative(Point3d point) => GetFirstDerivative(GetParameterAtPoint(point));
        public virtual Vector3d GetSecondDerivative(double param)
        {
            double h = Math.Max(1e-5, (EndParam - StartParam) * 1e-5);
            double a = Math.Max(StartParam, param - h), b = Math.Min(EndParam, param + h);
            return (GetFirstDerivative(b) - GetFirstDerivative(a)) / (b - a);
        }
        /// <summary>
        /// This stub ignores extend and looks for the nearest point in plan on the curve as it
        /// stands; AutoCAD, with extend true, also searches the curve's extension and measures in
        /// space.
        /// </summary>
        public Point3d GetClosestPointTo(Point3d point, bool extend) => GetPointAtParameter(GetClosestParameter(point));
        /// <summary>
        /// The direction is ignored here, unlike AutoCAD, which projects the curve along that
        /// direction before it looks for the nearest point.
        /// </summary>
        public Point3d GetClosestPointTo(Point3d point, Vector3d direction, bool extend) => GetClosestPointTo(point, extend);

        /// <summary>The parameter nearest to the point in plan, searched coarsely and then refined.</summary>
        protected virtual double GetClosestParameter(Point3d point)
        {
            int n = 200;
            double best = StartParam, bestD = double.MaxValue;
            for (int i = 0; i <= n; i++)
            {
                double t = StartParam + (EndParam - StartParam) * i / n;
                double d = GetPointAtParameter(t).DistanceTo2d(point);
                if (d < bestD) { bestD = d; best = t; }
            }
            double step = (EndParam - StartParam) / n;
            while (step > 1e-12)
            {
                foreach (var t in new[] { best - step, best + step })
                {
                    if (t < StartParam || t > EndParam) continue;
                    double d = GetPointAtParameter(t).DistanceTo2d(point);
                    if (d < bestD) { bestD = d; best = t; }
                }
                step /= 2;
            }
            return best;
        }

        /// <summary>
        /// Only Line overrides this in this stub, so an arc, circle or polyline throws here, while
        /// AutoCAD offsets those curves too.
        /// </summary>
        public virtual DBObjectCollection GetOffsetCurves(double offset) => throw new Runtime.Exception(ErrorStatus.NotImplementedYet, "Offset of " + GetType().Name);

        protected override IEnumerable<Point3d> ExtentPoints()
        {
            for (int i = 0; i <= 64; i++)
                yield return GetPointAtParameter(StartParam + (EndParam - StartParam) * i / 64);
        }
    }

    internal static class PointExtensions
    {
        public static double DistanceTo2d(this Point3d a, Point3d b) => Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        public static JsonArray ToJson(this Point3d p) => new JsonArray(p.X, p.Y, p.Z);
        public static Point3d ToPoint3d(this JsonNode n) => n is JsonArray a ? new Point3d((double)a[0], (double)a[1], a.Count > 2 ? (double)a[2] : 0) : Point3d.Origin;
    }

    public class DBObjectCollection : List<DBObject>, IDisposable
    {
        public void Dispose() { }
    }

    public class Line : Curve
    {
        public Line() { }
        public Line(Point3d start, Point3d end) { StartPoint = start; EndPoint = end; }
        public override Point3d StartPoint { get; set; }
        public override Point3d EndPoint { get; set; }
        public double Length => StartPoint.GetDistanceTo(EndPoint);
        public Vector3d Delta => EndPoint - StartPoint;
        public double Angle => new Vector2d(Delta.X, Delta.Y).Angle;
        /// <summary>
        /// The normal is fixed to +Z in this stub, while AutoCAD's Line keeps whatever normal it is
        /// given.
        /// </summary>
        public Vector3d Normal => Vector3d.ZAxis;
        public double Thickness { get; set; }
        public override double EndParam => Length;
        public override Point3d GetPointAtParameter(double param) => Length == 0 ? StartPoint : StartPoint + Delta * (param / Length);
        public override double GetDistanceAtParameter(double param) => param;
        public override double GetParameterAtDistance(double dist) => dist;
        public override Vector3d GetFirstDerivative(double param) => Length == 0 ? Delta : Delta / Length;
        protected override double GetClosestParameter(Point3d point)
        {
            if (Length == 0) return 0;
            var d = new Vector3d(Delta.X, Delta.Y, 0);
            return Math.Clamp((point - StartPoint).DotProduct(d) / d.Length / d.Length * Length, 0, Length);
        }
        public override void TransformBy(Matrix3d m) { StartPoint = StartPoint.TransformBy(m); EndPoint = EndPoint.TransformBy(m); }
        public override DBObjectCollection GetOffsetCurves(double offset)
        {
            var n = new Vector3d(Delta.Y, -Delta.X, 0).GetNormal() * offset;
            return new DBObjectCollection { new Line(StartPoint + n, EndPoint + n) };
        }
        protected override IEnumerable<Point3d> ExtentPoints() => new[] { StartPoint, EndPoint };
        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            StartPoint = data["start"].ToPoint3d();
            EndPoint = data["end"].ToPoint3d();
        }
        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["start"] = StartPoint.ToJson();
            data["end"] = EndPoint.ToJson();
        }
    }

    public class Circle : Curve
    {
        public Circle() { }
        /// <summary>
        /// The normal argument is ignored and Normal stays +Z, while AutoCAD's Circle takes it as
        /// the plane of the circle.
        /// </summary>
        public Circle(Point3d center, Vector3d normal, double radius) { Center = center; Radius = radius; }
        public Point3d Center { get; set; }
        public double Radius { get; set; }
        public Vector3d Normal => Vector3d.ZAxis;
        public double Circumference => 2 * Math.PI * Radius;
        public double Diameter => 2 * Radius;
        public override double Area => Math.PI * Radius * Radius;
        public override bool Closed => true;
        public override Point3d StartPoint { get => GetPointAtParameter(0); set { } }
        public override Point3d EndPoint { get => StartPoint; set { } }
        public override double EndParam => 2 * Math.PI;
        public override Point3d GetPointAtParameter(double a) => new Point3d(Center.X + Radius * Math.Cos(a), Center.Y + Radius * Math.Sin(a), Center.Z);
        public override double GetDistanceAtParameter(double param) => param * Radius;
        public override double GetParameterAtDistance(double dist) => dist / Radius;
        protected override double GetClosestParameter(Point3d p)
        {
            double a = Math.Atan2(p.Y - Center.Y, p.X - Center.X);
            return a < 0 ? a + 2 * Math.PI : a;
        }
        public override void TransformBy(Matrix3d m)
        {
            var edge = (Center + new Vector3d(Radius, 0, 0)).TransformBy(m);
            Center = Center.TransformBy(m);
            Radius = Center.GetDistanceTo(edge);
        }
        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            Center = data["center"].ToPoint3d();
            Radius = (double)data["radius"];
        }
        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["center"] = Center.ToJson();
            data["radius"] = Radius;
        }
    }

    /// <summary>An arc from StartAngle to EndAngle, counter-clockwise about its normal (+Z, or -Z with the angles measured from -X).</summary>
    public class Arc : Curve
    {
        public Arc() { }
        public Arc(Point3d center, double radius, double startAngle, double endAngle) { Center = center; Radius = radius; StartAngle = startAngle; EndAngle = endAngle; }
        /// <summary>
        /// Any normal becomes +Z or -Z by the sign of its Z part, while AutoCAD's Arc keeps the
        /// normal as given.
        /// </summary>
        public Arc(Point3d center, Vector3d normal, double radius, double startAngle, double endAngle) : this(center, radius, startAngle, endAngle) { Normal = normal.Z < 0 ? -Vector3d.ZAxis : Vector3d.ZAxis; }
        public Point3d Center { get; set; }
        public double Radius { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        public Vector3d Normal { get; private set; } = Vector3d.ZAxis;
        public double TotalAngle { get { double a = EndAngle - StartAngle; while (a <= 0) a += 2 * Math.PI; while (a > 2 * Math.PI) a -= 2 * Math.PI; return a; } }
        public double Length => TotalAngle * Radius;
        public override double Area => 0.5 * Radius * Radius * (TotalAngle - Math.Sin(TotalAngle));
        public override Point3d StartPoint { get => GetPointAtParameter(StartParam); set { } }
        public override Point3d EndPoint { get => GetPointAtParameter(EndParam); set { } }
        public override double StartParam => StartAngle;
        public override double EndParam => StartAngle + TotalAngle;
        public override Point3d GetPointAtParameter(double a) => new Point3d(Center.X + Radius * Math.Cos(a) * Normal.Z, Center.Y + Radius * Math.Sin(a), Center.Z);
        public override double GetDistanceAtParameter(double param) => (param - StartParam) * Radius;
        public override double GetParameterAtDistance(double dist) => StartParam + dist / Radius;
        protected override double GetClosestParameter(Point3d p)
        {
            double a = Math.Atan2(p.Y - Center.Y, (p.X - Center.X) * Normal.Z);
            while (a < StartParam) a += 2 * Math.PI;
            while (a > StartParam + 2 * Math.PI) a -= 2 * Math.PI;
            if (a <= EndParam) return a;
            return StartPoint.DistanceTo2d(p) < EndPoint.DistanceTo2d(p) ? StartParam : EndParam;
        }
        public override void TransformBy(Matrix3d m)
        {
            var s = StartPoint.TransformBy(m);
            var e = EndPoint.TransformBy(m);
            Center = Center.TransformBy(m);
            Radius = Center.GetDistanceTo(s);
            StartAngle = Math.Atan2(s.Y - Center.Y, (s.X - Center.X) * Normal.Z);
            EndAngle = Math.Atan2(e.Y - Center.Y, (e.X - Center.X) * Normal.Z);
        }
        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            Center = data["center"].ToPoint3d();
            Radius = (double)data["radius"];
            StartAngle = (double)data["startAngle"];
            EndAngle = (double)data["endAngle"];
            Normal = (double?)data["normalZ"] < 0 ? -Vector3d.ZAxis : Vector3d.ZAxis;
        }
        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["center"] = Center.ToJson();
            data["radius"] = Radius;
            data["startAngle"] = StartAngle;
            data["endAngle"] = EndAngle;
            if (Normal.Z < 0) data["normalZ"] = -1.0;
        }
    }

    public enum SegmentType { Line = 0, Arc = 1, Coincident = 2, Point = 3, Empty = 4 }

    /// <summary>A light-weight polyline: vertices with bulges, parameter i at vertex i.</summary>
    public partial class Polyline : Curve
    {
        private readonly List<(Point2d Point, double Bulge)> vertices = new List<(Point2d, double)>();
        private bool closed;
        public Polyline() { }
        public Polyline(int vertices) { }
        public double Elevation { get; set; }
        /// <summary>
        /// Normal is fixed to +Z here, while AutoCAD's Polyline has a normal that can be set.
        /// </summary>
        public Vector3d Normal => Vector3d.ZAxis;
        public int NumberOfVertices => vertices.Count;
        public override bool Closed { get => closed; set => closed = value; }
        public double ConstantWidth { get; set; }
        private int SegmentCount => vertices.Count < 2 ? 0 : closed ? vertices.Count : vertices.Count - 1;

        /// <summary>
        /// The start and end widths are dropped in this stub; AutoCAD's Polyline stores them for
        /// each vertex.
        /// </summary>
        public void AddVertexAt(int index, Point2d point, double bulge, double startWidth, double endWidth) => vertices.Insert(index, (point, bulge));
        public void RemoveVertexAt(int index) => vertices.RemoveAt(index);
        public Point2d GetPoint2dAt(int index) => vertices[index].Point;
        public Point3d GetPoint3dAt(int index) => new Point3d(vertices[index].Point.X, vertices[index].Point.Y, Elevation);
        public void SetPointAt(int index, Point2d point) => vertices[index] = (point, vertices[index].Bulge);
        public double GetBulgeAt(int index) => vertices[index].Bulge;
        public void SetBulgeAt(int index, double bulge) => vertices[index] = (vertices[index].Point, bulge);
        /// <summary>
        /// This stub gives only Line, Arc or Empty; AutoCAD also reports Coincident for a segment
        /// of zero length and Point for a polyline with one vertex.
        /// </summary>
        public SegmentType GetSegmentType(int index) => index >= SegmentCount ? SegmentType.Empty : vertices[index].Bulge == 0 ? SegmentType.Line : SegmentType.Arc;

        private (Point2d A, Point2d B, double Bulge) Segment(int i) => (vertices[i].Point, vertices[(i + 1) % vertices.Count].Point, vertices[i].Bulge);

        private static double SegmentLength((Point2d A, Point2d B, double Bulge) s)
        {
            double chord = s.A.GetDistanceTo(s.B);
            if (s.Bulge == 0) return chord;
            double angle = 4 * Math.Atan(Math.Abs(s.Bulge));
            return chord / (2 * Math.Sin(angle / 2)) * angle;
        }

        private static Point2d SegmentPoint((Point2d A, Point2d B, double Bulge) s, double t)
        {
            if (s.Bulge == 0) return s.A + (s.B - s.A) * t;
            double angle = 4 * Math.Atan(s.Bulge);
            double chord = s.A.GetDistanceTo(s.B);
            double radius = chord / (2 * Math.Sin(Math.Abs(angle) / 2));
            var mid = s.A + (s.B - s.A) / 2;
            var dir = (s.B - s.A).GetNormal();
            double h = radius * Math.Cos(Math.Abs(angle) / 2);
            var center = mid + dir.GetPerpendicularVector() * (Math.Sign(s.Bulge) * h);
            var start = s.A - center;
            return center + start.RotateBy(angle * t);
        }

        public double Length => Enumerable.Range(0, SegmentCount).Sum(i => SegmentLength(Segment(i)));
        public override double Area
        {
            get
            {
                // Shoelace over the vertices plus the circular segments of the bulges.
                double a = 0;
                int n = vertices.Count;
                for (int i = 0; i < n; i++)
                {
                    var p = vertices[i].Point; var q = vertices[(i + 1) % n].Point;
                    a += p.X * q.Y - q.X * p.Y;
                }
                a /= 2;
                for (int i = 0; i < n; i++)
                {
                    double b = vertices[i].Bulge;
                    if (b == 0 || (!closed && i == n - 1)) continue;
                    var s = Segment(i);
                    double angle = 4 * Math.Atan(b);
                    double chord = s.A.GetDistanceTo(s.B);
                    double r = chord / (2 * Math.Sin(Math.Abs(angle) / 2));
                    a += Math.Sign(b) * 0.5 * r * r * (Math.Abs(angle) - Math.Sin(Math.Abs(angle)));
                }
                return Math.Abs(a);
            }
        }
        public override Point3d StartPoint { get => vertices.Count > 0 ? GetPoint3dAt(0) : Point3d.Origin; set { } }
        public override Point3d EndPoint { get => closed ? StartPoint : vertices.Count > 0 ? GetPoint3dAt(vertices.Count - 1) : Point3d.Origin; set { } }
        public override double EndParam => SegmentCount;
        public override Point3d GetPointAtParameter(double param)
        {
            if (SegmentCount == 0) return StartPoint;
            int i = Math.Min((int)Math.Floor(param), SegmentCount - 1);
            var p = SegmentPoint(Segment(i), param - i);
            return new Point3d(p.X, p.Y, Elevation);
        }
        public override double GetDistanceAtParameter(double param)
        {
            int i = Math.Min((int)Math.Floor(param), SegmentCount - 1);
            double d = 0;
            for (int k = 0; k < i; k++) d += SegmentLength(Segment(k));
            return i < 0 ? 0 : d + SegmentLength(Segment(i)) * (param - i);
        }
        public override double GetParameterAtDistance(double dist)
        {
            double d = 0;
            for (int i = 0; i < SegmentCount; i++)
            {
                double l = SegmentLength(Segment(i));
                if (dist <= d + l || i == SegmentCount - 1)
                    return i + (l == 0 ? 0 : Math.Min(1, (dist - d) / l));
                d += l;
            }
            return 0;
        }
        public override void TransformBy(Matrix3d m)
        {
            for (int i = 0; i < vertices.Count; i++)
            {
                // Bulges are copied unchanged, so under a mirroring matrix this stub keeps each
                // arc turning the same way, while AutoCAD reverses the sign of the bulge.
                var p = GetPoint3dAt(i).TransformBy(m);
                vertices[i] = (new Point2d(p.X, p.Y), vertices[i].Bulge);
            }
            Elevation = new Point3d(0, 0, Elevation).TransformBy(m).Z;
        }
        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            vertices.Clear();
            foreach (JsonArray v in data["vertices"] as JsonArray ?? new JsonArray())
                vertices.Add((new Point2d((double)v[0], (double)v[1]), v.Count > 2 ? (double)v[2] : 0));
            closed = (bool?)data["closed"] ?? false;
            Elevation = (double?)data["elevation"] ?? 0;
        }
        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            var a = new JsonArray();
            foreach (var v in vertices) a.Add(new JsonArray(v.Point.X, v.Point.Y, v.Bulge));
            data["vertices"] = a;
            if (closed) data["closed"] = true;
            if (Elevation != 0) data["elevation"] = Elevation;
        }
    }

    public enum TextHorizontalMode { TextLeft = 0, TextCenter = 1, TextRight = 2, TextAlign = 3, TextMid = 4, TextFit = 5 }
    public enum TextVerticalMode { TextBase = 0, TextBottom = 1, TextVerticalMid = 2, TextTop = 3 }
    public enum AttachmentPoint { TopLeft = 1, TopCenter = 2, TopRight = 3, MiddleLeft = 4, MiddleCenter = 5, MiddleRight = 6, BottomLeft = 7, BottomCenter = 8, BottomRight = 9, BaseLeft = 10, BaseCenter = 11, BaseRight = 12, BaseMid = 21, BottomMid = 22, MiddleMid = 23, TopMid = 24 }

    public partial class DBText : Entity
    {
        public string TextString { get; set; } = string.Empty;
        public Point3d Position { get; set; }
        public Point3d AlignmentPoint { get; set; }
        public double Height { get; set; } = 2.5;
        public double Rotation { get; set; }
        public double WidthFactor { get; set; } = 1;
        private ObjectId textStyleId;
        public ObjectId TextStyleId { get => textStyleId.IsNull && Database != null ? Database.Textstyle : textStyleId; set => textStyleId = value; }
        public TextHorizontalMode HorizontalMode { get; set; }
        public TextVerticalMode VerticalMode { get; set; }
        public AttachmentPoint Justify { get; set; } = AttachmentPoint.BaseLeft;
        /// <summary>
        /// This stub does nothing here; AutoCAD recomputes the text's position from its alignment
        /// point and justification.
        /// </summary>
        public void AdjustAlignment(Database db) { }
        /// <summary>
        /// Only the two points move in this stub; AutoCAD also turns Rotation and scales Height
        /// with the matrix.
        /// </summary>
        public override void TransformBy(Matrix3d m) { Position = Position.TransformBy(m); AlignmentPoint = AlignmentPoint.TransformBy(m); }
        /// <summary>
        /// Extents are a rough box of 0.8 times the height per character, with no rotation, width
        /// factor or justification; AutoCAD measures the text as drawn.
        /// </summary>
        protected override IEnumerable<Point3d> ExtentPoints() => new[] { Position, Position + new Vector3d(Height * 0.8 * TextString.Length, Height, 0) };
        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            TextString = (string)data["text"] ?? string.Empty;
            Position = data["position"].ToPoint3d();
            Height = (double?)data["height"] ?? 2.5;
            Rotation = (double?)data["rotation"] ?? 0;
        }
        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["text"] = TextString;
            data["position"] = Position.ToJson();
            data["height"] = Height;
            if (Rotation != 0) data["rotation"] = Rotation;
        }
    }
}
