// Stand-in for Civil 3D's note labels (Autodesk.Civil.DatabaseServices.NoteLabel): a label at a point in
// a general note label style, whose text components it may override.
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices.Styles;

namespace Autodesk.Civil.DatabaseServices
{
    public partial class NoteLabel : Entity
    {
        private readonly Dictionary<long, string> overrides = new Dictionary<long, string>();
        internal Point3d Location { get; set; }
        internal ObjectId StyleId { get; set; }
        public string StyleName => (StyleId.Target as LabelStyle)?.Name ?? string.Empty;

        /// <summary>A new label in model space of the working database.</summary>
        public static ObjectId Create(Point3d location, ObjectId labelStyleId, ObjectId markerStyleId)
        {
            // The markerStyleId argument is ignored, so a label made here keeps no marker style,
            // whereas Civil 3D gives the note label that marker style.
            var db = HostApplicationServices.WorkingDatabase;
            return db.AddObject(new NoteLabel { Location = location, StyleId = labelStyleId }, db.CurrentSpaceId);
        }

        public static ObjectIdCollection GetAvailableLabelIds(Database db) =>
            new ObjectIdCollection(db.AllObjects.OfType<NoteLabel>().Where(l => !l.IsErased).OrderBy(l => l.Handle.Value).Select(l => l.ObjectId));

        /// <summary>The text components of the label's style, in order.</summary>
        public ObjectIdCollection GetTextComponentIds() => (StyleId.Target as LabelStyle)?.TextComponentIds ?? new ObjectIdCollection();

        public void SetTextComponentOverride(ObjectId componentId, string text)
        {
            Database?.TransactionManager.TopTransaction?.Snapshot(this);
            overrides[componentId.Handle.Value] = text;
        }

        public string GetTextComponentOverride(ObjectId componentId) => overrides.TryGetValue(componentId.Handle.Value, out var text) ? text : string.Empty;

        protected override IEnumerable<Point3d> ExtentPoints() => new[] { Location };

        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            Location = data["location"].ToPoint3d();
            var style = (string)data["style"];
            StyleId = style != null && Database.TryGetObjectId(new Handle(Convert.ToInt64(style, 16)), out var id) ? id : ObjectId.Null;
            overrides.Clear();
            foreach (var kv in data["overrides"] as JsonObject ?? new JsonObject())
                overrides[Convert.ToInt64(kv.Key, 16)] = (string)kv.Value;
        }

        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["location"] = Location.ToJson();
            if (!StyleId.IsNull) data["style"] = StyleId.Handle.ToString();
            data["overrides"] = new JsonObject(overrides.Select(kv => new KeyValuePair<string, JsonNode>(kv.Key.ToString("X"), kv.Value)));
        }
    }
}
