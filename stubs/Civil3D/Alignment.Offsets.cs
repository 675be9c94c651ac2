// Stand-in for the Civil 3D alignment members that intersections call (Autodesk.Civil.DatabaseServices):
// the alignment as a curve (parameter = distance from its start station), station and offset of a point,
// unique names, the alignment type, offset alignments over the parent's whole length with their widening
// regions, moving and turning a copy, and the alignment's lines and arcs where it is cut with other curves.
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using AcException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.Civil.DatabaseServices
{
    public enum AlignmentType { Centerline = 1, Offset = 2, CurbReturn = 3, Utility = 4, Rail = 5, CantAlignment = 6, PressurePipeAlignment = 7 }

    public partial class Alignment
    {
        private AlignmentType alignmentType = AlignmentType.Centerline;
        private OffsetAlignmentInfo offsetInfo;

        public AlignmentType AlignmentType => Parent != null ? AlignmentType.Offset : alignmentType;

        /// <summary>The offset data of an offset alignment; null for any other.</summary>
        public OffsetAlignmentInfo OffsetAlignmentInfo => Parent == null ? null : offsetInfo ??= new OffsetAlignmentInfo(this);

        internal double NominalOffset => parentOffset;

        private double OffsetAt(double station) => OffsetAlignmentInfo?.OffsetAt(station) ?? parentOffset;

        /// <summary>Saves the alignment's state before a change, for undo and change events.</summary>
        internal void Changing() => Database?.TransactionManager.TopTransaction?.Snapshot(this);

        /// <summary>The name itself where no alignment of the working drawing has it, else the name with the next free number.</summary>
        public static string GetNextUniqueName(string baseName)
        {
            var names = HostApplicationServices.WorkingDatabase.AllObjects.OfType<Alignment>().Where(a => !a.IsErased).Select(a => a.Name).ToHashSet();
            if (!names.Contains(baseName)) return baseName;
            int n = 1;
            while (names.Contains(baseName + " (" + n + ")")) n++;
            return baseName + " (" + n + ")";
        }

        /// <summary>An offset alignment along the parent's whole length.</summary>
        public static ObjectId CreateOffsetAlignment(string alignmentName, ObjectId parentAlignmentId, double offset, ObjectId styleId)
        {
            var parent = (Alignment)parentAlignmentId.Target;
            return CreateOffsetAlignment(alignmentName, parentAlignmentId, offset, styleId, parent.StartingStation, parent.EndingStation);
        }

        /// <summary>Station and offset (positive to the right) of the alignment point nearest to a point in plan.</summary>
        public void StationOffset(double easting, double northing, ref double station, ref double offset)
        {
            var p = new Point3d(easting, northing, 0);
            station = StartingStation + GetClosestParameter(p);
            var (q, h) = Locate(station);
            offset = (new Point2d(easting, northing) - q).DotProduct(new Vector2d(Math.Sin(h), -Math.Cos(h)));
        }

        public override Point3d StartPoint { get => GetPointAtParameter(0); set { } }
        public override Point3d EndPoint { get => GetPointAtParameter(EndParam); set { } }
        public override double EndParam => Length;
        public override Point3d GetPointAtParameter(double param)
        {
            var p = Locate(StartingStation + param).Point;
            return new Point3d(p.X, p.Y, 0);
        }
        public override double GetDistanceAtParameter(double param) => param;
        public override double GetParameterAtDistance(double dist) => dist;

        /// <summary>Moves and turns an alignment of its own geometry (an offset alignment follows its parent).</summary>
        public override void TransformBy(Matrix3d transform)
        {
            if (Parent != null)
                throw new AcException(ErrorStatus.NotApplicable, "An offset alignment follows its parent.");
            var p = new Point3d(start.X, start.Y, 0).TransformBy(transform);
            var d = new Vector3d(Math.Cos(direction), Math.Sin(direction), 0).TransformBy(transform);
            start = new Point2d(p.X, p.Y);
            direction = Math.Atan2(d.Y, d.X);
            segments = null;
        }

        /// <summary>Stations where the geometry changes: element ends, and for an offset alignment its parent's and its widenings'.</summary>
        private IEnumerable<double> Breaks()
        {
            var breaks = Parent == null
                ? Chain.Select(s => s.Start).Append(EndingStation)
                : Parent.Breaks().Concat(offsetInfo?.Breaks() ?? Enumerable.Empty<double>()).Append(StartingStation).Append(EndingStation);
            return breaks.Where(s => s >= StartingStation && s <= EndingStation).Distinct().OrderBy(s => s);
        }

        /// <summary>The curvature between two stations where it is constant (lines and arcs), else null.</summary>
        private double? CurvatureOver(double from, double to)
        {
            double mid = (from + to) / 2;
            if (Parent == null)
            {
                var s = Chain.First(c => mid <= c.End);
                return s.K0 == s.K1 ? s.K0 : null;
            }
            if (offsetInfo != null && offsetInfo.Varies(from, to)) return null;
            var k = Parent.CurvatureOver(from, to);
            return k / (1 + k * parentOffset);
        }

        internal override IEnumerable<CurvePiece> Pieces(bool extend)
        {
            var pieces = new List<CurvePiece>();
            var breaks = Breaks().ToList();
            for (int i = 0; i + 1 < breaks.Count; i++)
            {
                double s0 = breaks[i], s1 = breaks[i + 1];
                if (s1 - s0 < 1e-9) continue;
                var (p0, h0) = Locate(s0);
                var (p1, h1) = Locate(s1);
                var k = CurvatureOver(s0, s1);
                if (k == 0)
                    pieces.Add(CurvePiece.Segment(p0, p1));
                else if (k != null)
                {
                    var center = p0 + new Vector2d(-Math.Sin(h0), Math.Cos(h0)) / k.Value;
                    var from = k > 0 ? p0 : p1;
                    pieces.Add(CurvePiece.Arc(center, Math.Abs(1 / k.Value), Math.Atan2(from.Y - center.Y, from.X - center.X), Math.Abs(h1 - h0)));
                }
                else
                {
                    // Clothoids and widening transitions: chords of at most a quarter metre.
                    int n = (int)Math.Ceiling((s1 - s0) / 0.25);
                    for (int j = 0; j < n; j++)
                        pieces.Add(CurvePiece.Segment(Locate(s0 + (s1 - s0) * j / n).Point, Locate(s0 + (s1 - s0) * (j + 1) / n).Point));
                }
            }
            if (extend)
            {
                var (a, ha) = Locate(StartingStation);
                var (b, hb) = Locate(EndingStation);
                pieces.Add(CurvePiece.Ray(a, new Vector2d(-Math.Cos(ha), -Math.Sin(ha))));
                pieces.Add(CurvePiece.Ray(b, new Vector2d(Math.Cos(hb), Math.Sin(hb))));
            }
            return pieces;
        }

        private void ReadOffsets(JsonObject data)
        {
            alignmentType = Enum.TryParse<AlignmentType>((string)data["alignmentType"], out var type) ? type : AlignmentType.Centerline;
            offsetInfo = null;
            if (data["widenings"] is JsonArray widenings)
                OffsetAlignmentInfo?.Read(widenings);
        }

        private void WriteOffsets(JsonObject data)
        {
            if (alignmentType != AlignmentType.Centerline && Parent == null)
                data["alignmentType"] = alignmentType.ToString();
            if (offsetInfo != null && offsetInfo.Regions.Count > 0)
                data["widenings"] = offsetInfo.Write();
        }
    }
}
