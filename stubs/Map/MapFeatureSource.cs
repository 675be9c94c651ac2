// Stand-in for the feature data that AutoCAD Map 3D connects to a drawing: a feature source (resource id,
// schema) with its classes (property definitions, and the rows of non-feature tables) and the Map layers
// that show its feature classes. The features themselves are MapFeature entities in model space.
// Drawing-file form:
//   { "type": "MapFeatureSource", "resourceId": "Library://x.FeatureSource", "schema": "S",
//     "classes": [ { "name": "C", "identity": "FID", "geometry": "Geometry",
//                    "properties": { "FID": "String", "AREA": "Double", "Geometry": "Geometry" },
//                    "rows": [ { "FID": "1", ... } ] } ],
//     "layers": [ { "name": "Parcels", "class": "C" } ] }
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Gis.Map.Platform
{
    public partial class MapFeatureSource : DBObject
    {
        internal string ResourceId { get; private set; }
        internal string Schema { get; private set; }
        internal JsonArray Classes { get; private set; } = new JsonArray();
        internal JsonArray Layers { get; private set; } = new JsonArray();

        internal JsonObject Class(string name) =>
            Classes.OfType<JsonObject>().FirstOrDefault(c => (string)c["name"] == name)
            ?? throw new ArgumentException($"The feature class {name} is not in {ResourceId}.");

        /// <summary>The rows of a class: its own rows (non-feature tables), then its features in handle order.</summary>
        internal IEnumerable<(JsonObject Values, JsonNode Geometry)> Rows(string className)
        {
            foreach (JsonObject row in Class(className)["rows"] as JsonArray ?? new JsonArray())
                yield return (row, null);
            foreach (var f in Database.AllObjects.OfType<MapFeature>().Where(f => !f.IsErased && f.SourceId == ObjectId && f.ClassName == className).OrderBy(f => f.Handle.Value))
                yield return (f.Values, f.Geometry);
        }

        protected internal override void ReadData(JsonObject data)
        {
            ResourceId = (string)data["resourceId"];
            Schema = (string)data["schema"] ?? "Default";
            Classes = (JsonArray)(data["classes"]?.DeepClone() ?? new JsonArray());
            Layers = (JsonArray)(data["layers"]?.DeepClone() ?? new JsonArray());
        }

        protected internal override void WriteData(JsonObject data)
        {
            data["resourceId"] = ResourceId;
            data["schema"] = Schema;
            data["classes"] = Classes.DeepClone();
            data["layers"] = Layers.DeepClone();
        }
    }
}
