// Stand-in for Autodesk.Aec.PropertyData.DatabaseServices.PropertySet: the values of one property set
// definition on one object. A property's id is its index in the definition; a value never set reads
// as the definition's default.
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.Aec.PropertyData.DatabaseServices
{
    public partial class PropertySet : DBObject
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public ObjectId PropertySetDefinition { get; internal set; }

        private PropertyDefinitionCollection Definitions =>
            ((PropertySetDefinition)PropertySetDefinition.Target).Definitions;

        public int PropertyNameToId(string name)
        {
            int id = Definitions.FindIndex(d => d.Name == name);
            return id >= 0 ? id : throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.KeyNotFound, "No property " + name);
        }

        private PropertyDefinition Definition(int id) =>
            id >= 0 && id < Definitions.Count ? Definitions[id] : throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.InvalidIndex, "No property " + id);

        public object GetAt(int id)
        {
            var definition = Definition(id);
            return values.TryGetValue(definition.Name, out var value) ? value : definition.DefaultData;
        }

        /// <summary>A text property holds the value's text; null leaves it empty.</summary>
        public void SetAt(int id, object value)
        {
            var definition = Definition(id);
            Database?.TransactionManager.TopTransaction?.Snapshot(this);
            values[definition.Name] = definition.DataType == DataType.Text ? value?.ToString() ?? string.Empty : value;
        }

        internal static JsonNode ToJson(object value) => value switch
        {
            null => null,
            string s => s,
            bool b => b,
            _ => Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture),
        };

        internal static object FromJson(JsonNode node) => node is JsonValue v
            ? v.TryGetValue<string>(out var s) ? s : v.TryGetValue<bool>(out var b) ? b : (object)v.GetValue<double>()
            : null;

        protected internal override void ReadData(JsonObject data)
        {
            PropertySetDefinition = Database.TryGetObjectId(new Handle(Convert.ToInt64((string)data["definition"], 16)), out var id) ? id : ObjectId.Null;
            values.Clear();
            foreach (var kv in data["values"] as JsonObject ?? new JsonObject())
                values[kv.Key] = FromJson(kv.Value);
        }

        protected internal override void WriteData(JsonObject data)
        {
            data["definition"] = PropertySetDefinition.Handle.ToString();
            data["values"] = new JsonObject(values.Select(kv => new KeyValuePair<string, JsonNode>(kv.Key, ToJson(kv.Value))));
        }
    }
}
