// Stand-in for Civil 3D alignments (Autodesk.Civil.DatabaseServices.Alignment): a chain of lines, arcs and
// clothoids, alone or grouped (SCS, SCSCS, STS, CTC) with their sub-entities; stations, points at a
// station and offset, distance to another alignment, offset alignments and superelevation data.
// The geometry is computed from the elements: the heading follows the curvature (linear along a
// clothoid) and points are integrated from it.
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.Civil
{
    public enum SuperelevationCrossSegmentType
    {
        LeftOutShoulderCrossSlope, LeftOutLaneCrossSlope, LeftInLaneCrossSlope, LeftInShoulderCrossSlope,
        RightInShoulderCrossSlope, RightInLaneCrossSlope, RightOutLaneCrossSlope, RightOutShoulderCrossSlope,
        // The outside lanes under the names the rule check uses.
        Left = LeftOutLaneCrossSlope, Right = RightOutLaneCrossSlope,
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    /// <summary>
    /// Civil 3D's enum has more kinds than these seven, such as SpiralCurve, CurveSpiral,
    /// SpiralLine and LineSpiral. The chain reader here builds only the seven listed.
    /// </summary>
    public enum AlignmentEntityType { Line, Arc, Spiral, SpiralCurveSpiral, SpiralCurveSpiralCurveSpiral, SpiralTangentSpiral, CurveTangentCurve }
    public enum AlignmentSubEntityType { Line, Arc, Spiral }
    public enum SpiralCurveType { InCurve, OutCurve }
    public enum SpiralDirectionType { DirectionLeft, DirectionRight }

    /// <summary>One element of the chain: curvature runs linearly from K0 to K1 over its length (positive = left turn).</summary>
    internal sealed class Segment
    {
        public double Start, Length, K0, K1, X, Y, Theta;
        public double End => Start + Length;
        public double HeadingAt(double t) => Theta + K0 * t + (K1 - K0) * t * t / (2 * Length);
        public Point2d PointAt(double t)
        {
            if (K0 == 0 && K1 == 0)
                return new Point2d(X + t * Math.Cos(Theta), Y + t * Math.Sin(Theta));
            if (K0 == K1)
                return new Point2d(X + (Math.Sin(Theta + K0 * t) - Math.Sin(Theta)) / K0, Y - (Math.Cos(Theta + K0 * t) - Math.Cos(Theta)) / K0);
            // Clothoid: Simpson's rule over the heading.
            int n = 2 * Math.Max(8, (int)Math.Ceiling(t));
            double h = t / n, sx = 0, sy = 0;
            for (int i = 0; i <= n; i++)
            {
                double w = i == 0 || i == n ? 1 : i % 2 == 1 ? 4 : 2, a = HeadingAt(i * h);
                sx += w * Math.Cos(a); sy += w * Math.Sin(a);
            }
            return new Point2d(X + sx * h / 3, Y + sy * h / 3);
        }
        public static double Curvature(JsonNode radius) => radius == null || (double)radius == 0 ? 0 : 1 / (double)radius;
    }

    public abstract class AlignmentEntity
    {
        internal Segment[] Segments;
        internal AlignmentSubEntity[] Parts = Array.Empty<AlignmentSubEntity>();
        public int EntityId { get; internal set; }
        public int EntityBefore { get; internal set; }
        public int EntityAfter { get; internal set; }
        public abstract AlignmentEntityType EntityType { get; }
        /// <summary>Grouped entities have their elements as sub-entities; a single element has none.</summary>
        public int SubEntityCount => Parts.Length;
        public AlignmentSubEntity this[int index] => Parts[index];
    }

    /// <summary>An entity with its stations, length and end points.</summary>
    public abstract class AlignmentCurve : AlignmentEntity
    {
        public double StartStation => Segments[0].Start;
        public double EndStation => Segments[^1].End;
        public double Length => EndStation - StartStation;
        public Point2d StartPoint => Segments[0].PointAt(0);
        public Point2d EndPoint => Segments[^1].PointAt(Segments[^1].Length);
    }

    public partial class AlignmentLine : AlignmentCurve { public override AlignmentEntityType EntityType => AlignmentEntityType.Line; }
    public partial class AlignmentArc : AlignmentCurve
    {
        public override AlignmentEntityType EntityType => AlignmentEntityType.Arc;
        public double Radius => 1 / Math.Abs(Segments[0].K0);
        public bool Clockwise => Segments[0].K0 < 0;
    }
    public partial class AlignmentSpiral : AlignmentCurve
    {
        public override AlignmentEntityType EntityType => AlignmentEntityType.Spiral;
        public double A => AlignmentSubEntitySpiral.Parameter(Segments[0]);
        public double RadiusIn => AlignmentSubEntitySpiral.RadiusOf(Segments[0].K0);
        public double RadiusOut => AlignmentSubEntitySpiral.RadiusOf(Segments[0].K1);
    }
    public class AlignmentSCS : AlignmentCurve
    {
        public override AlignmentEntityType EntityType => AlignmentEntityType.SpiralCurveSpiral;
        public AlignmentSubEntitySpiral SpiralIn => (AlignmentSubEntitySpiral)Parts[0];
        public AlignmentSubEntityArc Arc => (AlignmentSubEntityArc)Parts[1];
        public AlignmentSubEntitySpiral SpiralOut => (AlignmentSubEntitySpiral)Parts[2];
    }
    public class AlignmentSCSCS : AlignmentCurve
    {
        public override AlignmentEntityType EntityType => AlignmentEntityType.SpiralCurveSpiralCurveSpiral;
        public AlignmentSubEntitySpiral Spiral1 => (AlignmentSubEntitySpiral)Parts[0];
        public AlignmentSubEntityArc Arc1 => (AlignmentSubEntityArc)Parts[1];
        public AlignmentSubEntitySpiral Spiral2 => (AlignmentSubEntitySpiral)Parts[2];
        public AlignmentSubEntityArc Arc2 => (AlignmentSubEntityArc)Parts[3];
        public AlignmentSubEntitySpiral Spiral3 => (AlignmentSubEntitySpiral)Parts[4];
    }
    public class AlignmentSTS : AlignmentCurve
    {
        public override AlignmentEntityType EntityType => AlignmentEntityType.SpiralTangentSpiral;
        public AlignmentSubEntitySpiral SpiralIn => (AlignmentSubEntitySpiral)Parts[0];
        public AlignmentSubEntitySpiral SpiralOut => (AlignmentSubEntitySpiral)Parts[^1];
    }
    public class AlignmentCTC : AlignmentCurve
    {
        public override AlignmentEntityType EntityType => AlignmentEntityType.CurveTangentCurve;
        public AlignmentSubEntityArc Arc1 => (AlignmentSubEntityArc)Parts[0];
        public AlignmentSubEntityLine Tangent => (AlignmentSubEntityLine)Parts[1];
        public AlignmentSubEntityArc Arc2 => (AlignmentSubEntityArc)Parts[2];
    }

    public abstract class AlignmentSubEntity
    {
        internal Segment[] Segments;
        public double StartStation => Segments[0].Start;
        public double EndStation => Segments[^1].End;
        public double Length => EndStation - StartStation;
        public Point2d StartPoint => Segments[0].PointAt(0);
        public Point2d EndPoint => Segments[^1].PointAt(Segments[^1].Length);
        public abstract AlignmentSubEntityType SubEntityType { get; }
    }
    public partial class AlignmentSubEntityLine : AlignmentSubEntity { public override AlignmentSubEntityType SubEntityType => AlignmentSubEntityType.Line; }
    public partial class AlignmentSubEntityArc : AlignmentSubEntity
    {
        public override AlignmentSubEntityType SubEntityType => AlignmentSubEntityType.Arc;
        public double Radius => 1 / Math.Abs(Segments[0].K0);
        public bool Clockwise => Segments[0].K0 < 0;
    }
    public partial class AlignmentSubEntitySpiral : AlignmentSubEntity
    {
        internal static double RadiusOf(double k) => k == 0 ? double.PositiveInfinity : 1 / Math.Abs(k);
        /// <summary>A² = L / |change of curvature|.</summary>
        internal static double Parameter(Segment s) => Math.Sqrt(s.Length / Math.Abs(s.K1 - s.K0));
        public override AlignmentSubEntityType SubEntityType => AlignmentSubEntityType.Spiral;
        public double A => Parameter(Segments[0]);
        public double RadiusIn => RadiusOf(Segments[0].K0);
        public double RadiusOut => RadiusOf(Segments[0].K1);
        /// <summary>The change of direction along the spiral, in radians.</summary>
        public double SPIAngle => Math.Abs(Segments[0].HeadingAt(Segments[0].Length) - Segments[0].Theta);
        public SpiralCurveType CurveType => Math.Abs(Segments[0].K1) > Math.Abs(Segments[0].K0) ? SpiralCurveType.InCurve : SpiralCurveType.OutCurve;
        public SpiralDirectionType Direction => Segments[0].K0 + Segments[0].K1 > 0 ? SpiralDirectionType.DirectionLeft : SpiralDirectionType.DirectionRight;
    }

    public partial class AlignmentEntityCollection : System.Collections.ObjectModel.ReadOnlyCollection<AlignmentEntity>
    {
        /// <summary>
        /// Index order here is always chain order, because the list is filled while walking the
        /// chain. In Civil 3D the collection index need not follow the chain, and GetEntityByOrder
        /// gives the chain order.
        /// </summary>
        internal AlignmentEntityCollection(IList<AlignmentEntity> list) : base(list) { }
    }

    public partial class Alignment : Curve
    {
        private JsonArray entityData = new JsonArray();
        private Point2d start;
        private double direction, startStation;
        private List<Segment> segments;
        private AlignmentEntityCollection entities;
        // An offset alignment follows its parent between two stations at a fixed offset.
        private ObjectId parentId;
        private double parentOffset, parentFrom, parentTo;

        public string Name { get; set; }
        public string SiteName { get; set; } = "";
        public ObjectId StyleId { get; set; }

        private Alignment Parent => parentId.IsNull ? null : (Alignment)parentId.Target;

        private List<Segment> Chain
        {
            get
            {
                if (segments != null) return segments;
                segments = new List<Segment>();
                var list = new List<AlignmentEntity>();
                double x = start.X, y = start.Y, theta = direction, station = startStation;
                foreach (JsonObject e in entityData)
                {
                    var type = (string)e["type"];
                    // A fixed entity (added by its points) lies where it was put, whatever comes before it.
                    if (e["start"] != null) { var p0 = e["start"].ToPoint3d(); x = p0.X; y = p0.Y; theta = (double)e["direction"]; }
                    var parts = e["parts"] as JsonArray ?? new JsonArray(JsonNode.Parse(e.ToJsonString()));
                    var pieces = new List<Segment>();
                    foreach (JsonObject p in parts)
                    {
                        var kind = (string)p["type"];
                        double k0 = kind == "Line" ? 0 : Segment.Curvature(kind == "Arc" ? p["radius"] : p["radiusIn"]);
                        double k1 = kind == "Line" ? 0 : Segment.Curvature(kind == "Arc" ? p["radius"] : p["radiusOut"]);
                        var s = new Segment { Start = station, Length = (double)p["length"], K0 = k0, K1 = k1, X = x, Y = y, Theta = theta };
                        var end = s.PointAt(s.Length);
                        x = end.X; y = end.Y; theta = s.HeadingAt(s.Length); station = s.End;
                        pieces.Add(s);
                    }
                    segments.AddRange(pieces);
                    AlignmentEntity entity = type switch
                    {
                        "Line" => new AlignmentLine(),
                        "Arc" => new AlignmentArc(),
                        "Spiral" => new AlignmentSpiral(),
                        "SCS" => new AlignmentSCS(),
                        "SCSCS" => new AlignmentSCSCS(),
                        "STS" => new AlignmentSTS(),
                        "CTC" => new AlignmentCTC(),
                        _ => throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.InvalidInput, "Unknown alignment entity " + type),
                    };
                    entity.Segments = pieces.ToArray();
                    // Ids here are positions, 1 to n in chain order, renumbered on every rebuild,
                    // so prepending a spiral shifts every id by one. Civil 3D gives each entity an
                    // id of its own that does not change when others are added.
                    entity.EntityId = list.Count + 1;
                    // Only grouped entities get sub-entities here, so a single line, arc or spiral
                    // has SubEntityCount 0. In Civil 3D each entity, single ones included, has at
                    // least one sub-entity.
                    if (e["parts"] != null)
                        entity.Parts = pieces.Select((s, i) => SubEntity((string)((JsonObject)parts[i])["type"], s)).ToArray();
                    list.Add(entity);
                }
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].EntityBefore = i > 0 ? list[i - 1].EntityId : 0;
                    list[i].EntityAfter = i < list.Count - 1 ? list[i + 1].EntityId : 0;
                }
                entities = new AlignmentEntityCollection(list) { Owner = this };
                return segments;
            }
        }

        private static AlignmentSubEntity SubEntity(string kind, Segment s)
        {
            AlignmentSubEntity sub = kind switch { "Line" => new AlignmentSubEntityLine(), "Arc" => new AlignmentSubEntityArc(), _ => new AlignmentSubEntitySpiral() };
            sub.Segments = new[] { s };
            return sub;
        }

        public AlignmentEntityCollection Entities { get { _ = Chain; return entities; } }
        public double StartingStation => Parent != null ? parentFrom : startStation;
        public double EndingStation => Parent != null ? parentTo : Chain.Count == 0 ? startStation : Chain[^1].End;
        public double Length => EndingStation - StartingStation;

        /// <summary>Point and heading on the centre line at a station.</summary>
        private (Point2d Point, double Heading) Locate(double station)
        {
            if (station < StartingStation - 1e-6 || station > EndingStation + 1e-6)
                throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.InvalidInput, $"Station {station} is outside the alignment {Name}.");
            if (Parent != null)
            {
                var (p, h) = Parent.Locate(station);
                return (p + new Vector2d(Math.Sin(h), -Math.Cos(h)) * OffsetAt(station), h);
            }
            var s = Chain.FirstOrDefault(c => station <= c.End + 1e-9) ?? Chain[^1];
            double t = Math.Clamp(station - s.Start, 0, s.Length);
            return (s.PointAt(t), s.HeadingAt(t));
        }

        /// <summary>The point at a station and an offset (positive to the right).</summary>
        public void PointLocation(double station, double offset, ref double easting, ref double northing)
        {
            var (p, h) = Locate(station);
            easting = p.X + offset * Math.Sin(h);
            northing = p.Y - offset * Math.Cos(h);
        }

        /// <summary>
        /// Along the normal at the station, the distance (positive to the right) to the other alignment and
        /// the station there.
        /// </summary>
        public void DistanceToAlignment(double station, Alignment other, ref double distance, ref double stationOnOther)
        {
            var (p, h) = Locate(station);
            var along = new Vector2d(Math.Cos(h), Math.Sin(h));
            double F(double s) => (other.Locate(s).Point - p).DotProduct(along);
            int n = Math.Max(50, (int)(other.Length / 2));
            double found = double.NaN, best = double.MaxValue;
            void Candidate(double s)
            {
                double d = other.Locate(s).Point.GetDistanceTo(p);
                if (d < best) { best = d; found = s; }
            }
            double a = other.StartingStation, fa = F(a);
            if (Math.Abs(fa) < 1e-9) Candidate(a);
            for (int i = 1; i <= n; i++)
            {
                double b = other.StartingStation + other.Length * i / n, fb = F(b);
                if (Math.Abs(fb) < 1e-9) Candidate(b);
                else if (Math.Abs(fa) >= 1e-9 && Math.Sign(fa) != Math.Sign(fb))
                {
                    double lo = a, hi = b;
                    for (int k = 0; k < 60; k++)
                    {
                        double mid = (lo + hi) / 2;
                        if (Math.Sign(F(mid)) == Math.Sign(fa)) lo = mid; else hi = mid;
                    }
                    Candidate((lo + hi) / 2);
                }
                a = b; fa = fb;
            }
            if (double.IsNaN(found))
                throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.InvalidInput, $"The normal at station {station} does not meet {other.Name}.");
            stationOnOther = found;
            distance = (other.Locate(found).Point - p).DotProduct(new Vector2d(Math.Sin(h), -Math.Cos(h)));
        }

        public ObjectIdCollection GetProfileIds() => Owned<Profile>(p => p.AlignmentId);
        public ObjectIdCollection GetProfileViewIds() => Owned<ProfileView>(v => v.AlignmentId);

        internal ObjectIdCollection Owned<T>(Func<T, ObjectId> alignmentOf) where T : Autodesk.AutoCAD.DatabaseServices.DBObject =>
            new ObjectIdCollection(Database.AllObjects.OfType<T>().Where(o => !o.IsErased && alignmentOf(o) == ObjectId).OrderBy(o => o.Handle.Value).Select(o => o.ObjectId));

        /// <summary>A new alignment that follows the parent between two stations at an offset.</summary>
        public static ObjectId CreateOffsetAlignment(string alignmentName, ObjectId parentAlignmentId, double offset, ObjectId styleId, double startStation, double endStation)
        {
            var parent = (Alignment)parentAlignmentId.Target;
            var db = parent.Database;
            // The offset alignment stores no elements of its own: its Entities are empty and its
            // points come from the parent through Locate. A Civil 3D offset alignment has its own
            // offset lines and arcs.
            var offsetAlignment = new Alignment { Name = alignmentName, StyleId = styleId, parentId = parentAlignmentId, parentOffset = offset, parentFrom = startStation, parentTo = endStation };
            offsetAlignment.Layer = parent.Layer;
            var id = db.AddObject(offsetAlignment, db.ModelSpaceId);
            db.TransactionManager.TopTransaction?.AddNewlyCreatedDBObject(offsetAlignment, true);
            return id;
        }

        protected override IEnumerable<Point3d> ExtentPoints()
        {
            int n = Math.Max(2, (int)(Length / 5));
            for (int i = 0; i <= n; i++)
            {
                var p = Locate(StartingStation + Length * i / n).Point;
                yield return new Point3d(p.X, p.Y, 0);
            }
        }

        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            Name = (string)data["name"];
            SiteName = (string)data["site"] ?? "";
            startStation = (double?)data["startStation"] ?? 0;
            var p = data["start"]?.ToPoint3d() ?? Point3d.Origin;
            start = new Point2d(p.X, p.Y);
            direction = (double?)data["direction"] ?? 0;
            entityData = (JsonArray)(data["entities"]?.DeepClone() ?? new JsonArray());
            if (data["offsetOf"] != null)
            {
                parentId = new ObjectId(Database, Convert.ToInt64((string)data["offsetOf"], 16));
                parentOffset = (double)data["offset"]; parentFrom = (double)data["from"]; parentTo = (double)data["to"];
            }
            ReadSuperelevation(data);
            ReadOkstra(data);
            ReadOffsets(data);
            segments = null;
        }

        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["name"] = Name;
            data["site"] = SiteName;
            if (Parent != null)
            {
                data["offsetOf"] = parentId.Handle.ToString();
                data["offset"] = parentOffset; data["from"] = parentFrom; data["to"] = parentTo;
            }
            else
            {
                data["startStation"] = startStation;
                data["start"] = new JsonArray(start.X, start.Y);
                data["direction"] = direction;
                data["entities"] = entityData.DeepClone();
            }
            WriteSuperelevation(data);
            WriteOkstra(data);
            WriteOffsets(data);
        }
    }
}
