// Stand-in for Civil's surface labels (spot elevation and slope labels of a surface, with text component
// overrides) and for the label styles they use, found by name in the style collections.
using System.Collections;
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices.Styles;

namespace Autodesk.Civil
{
    /// <summary>
    /// This stub defines only TopCenter, while Civil 3D's TextJustificationType also has the other
    /// top, middle and bottom justifications.
    /// </summary>
    public enum TextJustificationType { TopCenter = 2 }
}

namespace Autodesk.Civil.DatabaseServices.Styles
{
    public abstract class StyleBase : DBObject
    {
        public string Name { get; set; } = string.Empty;
        protected internal override void ReadData(JsonObject data) => Name = (string)data["name"] ?? string.Empty;
        protected internal override void WriteData(JsonObject data) => data["name"] = Name;
    }

    /// <summary>A label style; the drawing file names the collection it belongs to (e.g. SpotElevationLabelStyles).</summary>
    public partial class LabelStyle : StyleBase
    {
        internal string Collection { get; set; } = string.Empty;
        protected internal override void ReadData(JsonObject data) { base.ReadData(data); Collection = (string)data["collection"] ?? string.Empty; }
        protected internal override void WriteData(JsonObject data) { base.WriteData(data); data["collection"] = Collection; }
    }

    /// <summary>The ids of the drawing's label styles of one collection, in handle order.</summary>
    public partial class LabelStyleCollection : IEnumerable<ObjectId>
    {
        private readonly Database database;
        private readonly string name;
        internal LabelStyleCollection(Database database, string name) { this.database = database; this.name = name; }
        public IEnumerator<ObjectId> GetEnumerator() => database.AllObjects.OfType<LabelStyle>()
            .Where(s => !s.IsErased && s.Collection == name).OrderBy(s => s.Handle.Value).Select(s => s.ObjectId).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SurfaceLabelStylesRoot
    {
        private readonly Database database;
        internal SurfaceLabelStylesRoot(Database database) { this.database = database; }
        public LabelStyleCollection SpotElevationLabelStyles => new LabelStyleCollection(database, nameof(SpotElevationLabelStyles));
        public LabelStyleCollection SlopeLabelStyles => new LabelStyleCollection(database, nameof(SlopeLabelStyles));
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    /// <summary>A label of a surface: its surface (FeatureId), style and text component overrides.</summary>
    public abstract class SurfaceLabel : Entity
    {
        private readonly Dictionary<long, string> overrides = new Dictionary<long, string>();
        public ObjectId FeatureId { get; internal set; }
        public ObjectId StyleId { get; set; }

        internal static ObjectId Add(SurfaceLabel label, ObjectId surfaceId, ObjectId styleId)
        {
            var db = surfaceId.Database;
            label.FeatureId = surfaceId;
            label.StyleId = styleId;
            label.Layer = ((Entity)db.TransactionManager.TopTransaction.GetObject(surfaceId, OpenMode.ForRead)).Layer;
            return db.AddObject(label, db.CurrentSpaceId);
        }

        /// <summary>The text components are those of the label's style; a style here has one.</summary>
        public ObjectIdCollection GetTextComponentIds() => new ObjectIdCollection { StyleId };

        /// <summary>
        /// The justification argument is ignored, and only the text is stored under the component's
        /// handle; Civil 3D applies the given justification to the overridden text as well.
        /// </summary>
        public void SetTextComponentOverride(ObjectId componentId, string text, TextJustificationType justification) => overrides[componentId.Handle.Value] = text;

        private ObjectId Id(string handle) => handle != null && Database.TryGetObjectId(new Handle(Convert.ToInt64(handle, 16)), out var id) ? id : ObjectId.Null;
        protected static JsonArray ToJson(Point2d p) => new JsonArray(p.X, p.Y);
        protected static Point2d ToPoint(JsonNode n) => new Point2d((double)n[0], (double)n[1]);

        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            FeatureId = Id((string)data["surface"]);
            StyleId = Id((string)data["style"]);
            overrides.Clear();
            foreach (var kv in data["overrides"] as JsonObject ?? new JsonObject())
                overrides[Convert.ToInt64(kv.Key, 16)] = (string)kv.Value;
        }

        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["surface"] = FeatureId.Handle.ToString();
            if (!StyleId.IsNull) data["style"] = StyleId.Handle.ToString();
            if (overrides.Count > 0)
                data["overrides"] = new JsonObject(overrides.Select(kv => new KeyValuePair<string, JsonNode>(kv.Key.ToString("X"), kv.Value)));
        }
    }

    public class SurfaceElevationLabel : SurfaceLabel
    {
        private Point2d Location { get; set; }

        public static ObjectId Create(ObjectId surfaceId, Point2d location, ObjectId labelStyleId) =>
            Add(new SurfaceElevationLabel { Location = location }, surfaceId, labelStyleId);

        protected override IEnumerable<Point3d> ExtentPoints() => new[] { new Point3d(Location.X, Location.Y, 0) };
        protected internal override void ReadData(JsonObject data) { base.ReadData(data); Location = ToPoint(data["location"]); }
        protected internal override void WriteData(JsonObject data) { base.WriteData(data); data["location"] = ToJson(Location); }
    }

    public class SurfaceSlopeLabel : SurfaceLabel
    {
        private Point2d Point1 { get; set; }
        private Point2d Point2 { get; set; }

        public static ObjectId Create(ObjectId surfaceId, Point2d point1, Point2d point2, ObjectId labelStyleId) =>
            Add(new SurfaceSlopeLabel { Point1 = point1, Point2 = point2 }, surfaceId, labelStyleId);

        protected override IEnumerable<Point3d> ExtentPoints() => new[] { new Point3d(Point1.X, Point1.Y, 0), new Point3d(Point2.X, Point2.Y, 0) };
        protected internal override void ReadData(JsonObject data) { base.ReadData(data); Point1 = ToPoint(data["point1"]); Point2 = ToPoint(data["point2"]); }
        protected internal override void WriteData(JsonObject data) { base.WriteData(data); data["point1"] = ToJson(Point1); data["point2"] = ToJson(Point2); }
    }
}
