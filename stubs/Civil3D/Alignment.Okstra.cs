// Stand-in for the alignment members that the OKSTRA exchange uses (Autodesk.Civil.DatabaseServices): the
// alignment's description and design speeds, new alignments, and more of the layout of their elements:
// fixed lines and curves after others, spirals that continue or precede the chain.
using System.Collections;
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;

namespace Autodesk.Civil.DatabaseServices
{
    public enum SpiralType { Clothoid = 1 }

    public partial class DesignSpeed
    {
        internal DesignSpeed(double station, double value) { Station = station; Value = value; }
        public double Station { get; }
        public double Value { get; set; }
    }

    public partial class DesignSpeedCollection : IEnumerable<DesignSpeed>
    {
        private readonly List<DesignSpeed> speeds;
        internal DesignSpeedCollection(List<DesignSpeed> speeds) { this.speeds = speeds; }
        public DesignSpeed Add(double station, double value)
        {
            if (speeds.Any(s => Math.Abs(s.Station - station) < 1e-6))
                throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.DuplicateKey, $"A design speed at station {station} exists.");
            var speed = new DesignSpeed(station, value);
            speeds.Add(speed);
            speeds.Sort((a, b) => a.Station.CompareTo(b.Station));
            return speed;
        }
        public IEnumerator<DesignSpeed> GetEnumerator() => speeds.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal static class Heading
    {
        public static double Normalize(double angle) => ((angle % (2 * Math.PI)) + 2 * Math.PI) % (2 * Math.PI);
    }

    public partial class AlignmentLine { public double Direction => Heading.Normalize(Segments[0].Theta); }
    public partial class AlignmentArc { public double StartDirection => Heading.Normalize(Segments[0].Theta); }
    public partial class AlignmentSpiral
    {
        public double StartDirection => Heading.Normalize(Segments[0].Theta);
        public SpiralDirectionType Direction => Segments[0].K0 + Segments[0].K1 > 0 ? SpiralDirectionType.DirectionLeft : SpiralDirectionType.DirectionRight;
    }
    public partial class AlignmentSubEntityLine { public double Direction => Heading.Normalize(Segments[0].Theta); }
    public partial class AlignmentSubEntityArc { public double StartDirection => Heading.Normalize(Segments[0].Theta); }
    public partial class AlignmentSubEntitySpiral { public double StartDirection => Heading.Normalize(Segments[0].Theta); }

    public partial class AlignmentEntityCollection
    {
        /// <summary>
        /// The previous entity's id is ignored and the line is added through the overload without
        /// it, while Civil 3D attaches the new line after the entity with that id.
        /// </summary>
        public AlignmentLine AddFixedLine(int previousEntityId, Point3d startPoint, Point3d endPoint) => AddFixedLine(startPoint, endPoint);

        /// <summary>
        /// The previous entity's id is ignored here as well, while Civil 3D attaches the curve
        /// after the entity with that id.
        /// </summary>
        public AlignmentArc AddFixedCurve(int previousEntityId, Point3d startPoint, Point3d endPoint, double radius, bool isClockwise, bool isGreaterThan180)
        {
            var a = new Point2d(startPoint.X, startPoint.Y);
            var b = new Point2d(endPoint.X, endPoint.Y);
            double half = Math.Asin(Math.Min(1, a.GetDistanceTo(b) / (2 * radius)));
            return (AlignmentArc)Owner.AddFixed(Alignment.FixedArc(a, b, radius, isGreaterThan180 ? 2 * Math.PI - 2 * half : 2 * half, isClockwise));
        }

        /// <summary>A spiral after the chain, from the chain's end curvature to the radius.</summary>
        public AlignmentSpiral AddFloatSpiral(int previousEntityId, double radius, double length, bool isClockwise, SpiralType spiralType) =>
            (AlignmentSpiral)Owner.AddFixed(Spiral(Owner.EndRadius, Signed(radius, isClockwise), length));
        public AlignmentSpiral AddFixedSpiral(int previousEntityId, double radius1, double radius2, double length, SpiralType spiralType) =>
            (AlignmentSpiral)Owner.AddFixed(Spiral(Signed(radius1, Owner.EndRadius < 0), Signed(radius2, Owner.EndRadius < 0), length));
        /// <summary>
        /// The start point and the PI point are ignored, so the spiral simply continues from the
        /// chain's end, while Civil 3D fixes a spiral of this overload by those two points.
        /// </summary>
        public AlignmentSpiral AddFixedSpiral(int previousEntityId, Point3d startPoint, Point3d piPoint, double radius1, double radius2, double length, bool isClockwise, SpiralType spiralType) =>
            (AlignmentSpiral)Owner.AddFixed(Spiral(Signed(radius1, isClockwise), Signed(radius2, isClockwise), length));

        /// <summary>A spiral before the chain: it ends where the chain starts, from the radius to the chain's start curvature.</summary>
        public AlignmentSpiral AddFloatSpiral(double radius, double length, int nextEntityId, bool isClockwise, SpiralType spiralType) =>
            Owner.Prepend(Spiral(Signed(radius, isClockwise), Owner.StartRadius, length));

        private static double Signed(double radius, bool clockwise) => double.IsInfinity(radius) || radius == 0 ? 0 : clockwise ? -Math.Abs(radius) : Math.Abs(radius);
        private static JsonObject Spiral(double radiusIn, double radiusOut, double length) => new JsonObject { ["type"] = "Spiral", ["length"] = length, ["radiusIn"] = radiusIn, ["radiusOut"] = radiusOut };
    }

    public partial class Alignment
    {
        private readonly List<DesignSpeed> designSpeeds = new List<DesignSpeed>();

        public string Description { get; set; } = string.Empty;
        public DesignSpeedCollection DesignSpeeds => new DesignSpeedCollection(designSpeeds);
        public double ReferencePointStation { get => startStation; set { startStation = value; segments = null; } }
        public Point2d ReferencePoint { get => start; set { start = value; segments = null; } }

        /// <summary>
        /// The site and label set ids are ignored, so the new alignment stays siteless with an
        /// empty SiteName and gets no labels, while Civil 3D puts it in the given site and labels
        /// it with the given label set.
        /// </summary>
        public static ObjectId Create(CivilDocument document, string alignmentName, ObjectId siteId, ObjectId layerId, ObjectId styleId, ObjectId labelSetId, AlignmentType alignmentType)
        {
            var db = document.Database;
            if (db.AllObjects.OfType<Alignment>().Any(a => !a.IsErased && a.Name == alignmentName))
                throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.DuplicateKey, $"An alignment {alignmentName} exists.");
            var alignment = new Alignment { Name = alignmentName, StyleId = styleId, alignmentType = alignmentType };
            var id = db.AddObject(alignment, db.ModelSpaceId);
            alignment.LayerId = layerId;
            return id;
        }

        internal double EndRadius => Chain.Count == 0 || Chain[^1].K1 == 0 ? 0 : 1 / Chain[^1].K1;
        internal double StartRadius => Chain.Count == 0 || Chain[0].K0 == 0 ? 0 : 1 / Chain[0].K0;

        internal AlignmentSpiral Prepend(JsonObject element)
        {
            Changing();
            segments = null;
            double radiusIn = (double)element["radiusIn"], radiusOut = (double)element["radiusOut"];
            var spiral = new Segment { Length = (double)element["length"], K0 = radiusIn == 0 ? 0 : 1 / radiusIn, K1 = radiusOut == 0 ? 0 : 1 / radiusOut };
            // The spiral laid from the origin at heading 0, then turned and moved so that its end meets the chain's start.
            var end = spiral.PointAt(spiral.Length);
            double turn = direction - spiral.HeadingAt(spiral.Length);
            var endTurned = new Vector2d(end.X, end.Y).RotateBy(turn);
            start = new Point2d(start.X - endTurned.X, start.Y - endTurned.Y);
            direction = turn;
            startStation -= spiral.Length;
            entityData.Insert(0, element);
            return (AlignmentSpiral)Entities[0];
        }

        private void ReadOkstra(JsonObject data)
        {
            Description = (string)data["description"] ?? string.Empty;
            designSpeeds.Clear();
            foreach (JsonArray s in data["designSpeeds"] as JsonArray ?? new JsonArray())
                designSpeeds.Add(new DesignSpeed((double)s[0], (double)s[1]));
        }

        private void WriteOkstra(JsonObject data)
        {
            if (Description.Length > 0) data["description"] = Description;
            if (designSpeeds.Count > 0) data["designSpeeds"] = new JsonArray(designSpeeds.Select(s => (JsonNode)new JsonArray(s.Station, s.Value)).ToArray());
        }
    }
}
