// Stand-in for the MapGuide schema classes (OSGeo.MapGuide): string collections, resource identifiers,
// property types, class definitions and their property definitions, read from a MapFeatureSource class.
using System.Collections;
using System.Text.Json.Nodes;

namespace OSGeo.MapGuide
{
    public partial class MgStringCollection
    {
        private readonly List<string> items = new List<string>();
        public MgStringCollection() { }
        internal MgStringCollection(IEnumerable<string> items) { this.items.AddRange(items); }
        public int GetCount() => items.Count;
        public string GetItem(int index) => items[index];
        public void Add(string value) => items.Add(value);
    }

    public partial class MgResourceIdentifier
    {
        private readonly string resourceId;
        /// <summary>
        /// Any text is kept here as the identifier, with no check. MapGuide's constructor parses
        /// the identifier and throws when it is not well formed.
        /// </summary>
        public MgResourceIdentifier(string resourceId) { this.resourceId = resourceId; }
        public override string ToString() => resourceId;
    }

    public static partial class MgPropertyType
    {
        public const int Null = 0;
        public const int Boolean = 1;
        public const int Byte = 2;
        public const int DateTime = 3;
        public const int Single = 4;
        public const int Double = 5;
        public const int Int16 = 6;
        public const int Int32 = 7;
        public const int Int64 = 8;
        public const int String = 9;
        public const int BLOB = 10;
        public const int CLOB = 11;
        public const int Feature = 12;
        public const int Geometry = 13;
        public const int Raster = 14;

        internal static int Parse(string name) => typeof(MgPropertyType).GetField(name)?.GetValue(null) is int t ? t
            : throw new ArgumentException("Unknown property type " + name);
    }

    public partial class MgPropertyDefinition
    {
        internal MgPropertyDefinition(string name, int type) { Name = name; PropertyType = type; }
        public string Name { get; }
        internal int PropertyType { get; }
    }

    public partial class MgPropertyDefinitionCollection : IEnumerable<MgPropertyDefinition>
    {
        private readonly List<MgPropertyDefinition> items;
        internal MgPropertyDefinitionCollection(IEnumerable<MgPropertyDefinition> items) { this.items = items.ToList(); }
        public IEnumerator<MgPropertyDefinition> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class MgClassDefinition
    {
        internal MgClassDefinition(JsonObject data)
        {
            Data = data;
            Properties = new MgPropertyDefinitionCollection(((JsonObject)data["properties"] ?? new JsonObject())
                .Select(p => new MgPropertyDefinition(p.Key, MgPropertyType.Parse((string)p.Value))));
        }
        internal JsonObject Data { get; }
        private MgPropertyDefinitionCollection Properties { get; }
        public MgPropertyDefinitionCollection GetProperties() => Properties;
        internal MgPropertyDefinition Find(string name) =>
            Properties.FirstOrDefault(p => p.Name == name) ?? throw new ArgumentException($"The class {(string)Data["name"]} has no property {name}.");
        /// <summary>The property that names a feature; the first property when the class names none.</summary>
        internal string Identity => (string)Data["identity"] ?? Properties.First().Name;
        internal string GeometryName => (string)Data["geometry"] ?? Properties.FirstOrDefault(p => p.PropertyType == MgPropertyType.Geometry)?.Name;
    }
}
