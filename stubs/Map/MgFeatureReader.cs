// Stand-in for the MapGuide feature reader (OSGeo.MapGuide): walks the selected rows forward and hands
// out their values by property name, typed by the class definition, and their geometry.
using System.Globalization;
using System.Text.Json.Nodes;

namespace OSGeo.MapGuide
{
    public partial class MgDateTime
    {
        private readonly DateTime value;
        internal MgDateTime(DateTime value) { this.value = value; }
        public override string ToString() => value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    }

    public partial class MgFeatureReader
    {
        private readonly MgClassDefinition definition;
        private readonly IList<(JsonObject Values, JsonNode Geometry)> rows;
        private int index = -1;

        internal MgFeatureReader(MgClassDefinition definition, IList<(JsonObject Values, JsonNode Geometry)> rows)
        {
            this.definition = definition;
            this.rows = rows;
        }

        private bool closed;

        public bool ReadNext() => closed ? throw new InvalidOperationException("The reader is closed.") : ++index < rows.Count;

        public void Close() => closed = true;

        private JsonNode Value(string name)
        {
            definition.Find(name);
            if (index < 0 || index >= rows.Count) throw new InvalidOperationException("The reader is not on a row.");
            return rows[index].Values[name];
        }

        private string Text(string name) => Value(name) switch
        {
            null => throw new InvalidOperationException($"The property {name} is null."),
            JsonValue v when v.TryGetValue<string>(out var s) => s,
            var n => n.ToString(),
        };

        public bool IsNull(string name) => definition.Find(name).PropertyType != MgPropertyType.Geometry ? Value(name) == null : rows[index].Geometry == null;
        public int GetPropertyType(string name) => definition.Find(name).PropertyType;
        /// <summary>
        /// Each typed getter parses the stored text whatever type the property declares, so
        /// GetDouble on an Int32 property succeeds here. MapGuide throws when the getter does not
        /// match the property's type.
        /// </summary>
        public bool GetBoolean(string name) => bool.Parse(Text(name));
        public byte GetByte(string name) => byte.Parse(Text(name), CultureInfo.InvariantCulture);
        public double GetDouble(string name) => double.Parse(Text(name), CultureInfo.InvariantCulture);
        public short GetInt16(string name) => short.Parse(Text(name), CultureInfo.InvariantCulture);
        public int GetInt32(string name) => int.Parse(Text(name), CultureInfo.InvariantCulture);
        public long GetInt64(string name) => long.Parse(Text(name), CultureInfo.InvariantCulture);
        public float GetSingle(string name) => float.Parse(Text(name), CultureInfo.InvariantCulture);
        public string GetString(string name) => Text(name);
        public MgDateTime GetDateTime(string name) => new MgDateTime(DateTime.Parse(Text(name), CultureInfo.InvariantCulture));

        public MgByteReader GetGeometry(string name)
        {
            if (definition.Find(name).PropertyType != MgPropertyType.Geometry) throw new InvalidOperationException($"The property {name} is no geometry.");
            return new MgByteReader(rows[index].Geometry ?? throw new InvalidOperationException($"The property {name} is null."));
        }
    }
}
