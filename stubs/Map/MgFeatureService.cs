// Stand-in for the MapGuide feature service (OSGeo.MapGuide): schemas, classes and class definitions of a
// feature source, and feature selection with a filter and an ordering, over the MapFeatureSource objects
// of the active drawing. Filters are FDO comparisons "Name = value" / "Name <> value" (numbers, 'text'
// or NULL) joined by OR; a comparison with a missing or null value is false.
using System.Globalization;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Gis.Map.Platform;

namespace OSGeo.MapGuide
{
    public static partial class MgServiceType
    {
        public const int FeatureService = 2;
    }

    public static partial class MgOrderingOption
    {
        public const int Ascending = 1;
    }

    public partial class MgService { }

    public partial class MgFeatureQueryOptions
    {
        internal string Filter { get; private set; }
        internal List<string> Ordering { get; } = new List<string>();
        internal bool Descending { get; private set; }
        public void SetFilter(string filter) => Filter = filter;
        public void SetOrderingFilter(MgStringCollection orderByProperties, int orderOption)
        {
            Ordering.Clear();
            for (int i = 0; i < orderByProperties.GetCount(); i++) Ordering.Add(orderByProperties.GetItem(i));
            Descending = orderOption != MgOrderingOption.Ascending;
        }
    }

    public partial class MgFeatureService : MgService
    {
        private readonly Database database;
        internal MgFeatureService(Database database) { this.database = database; }

        private MapFeatureSource Source(MgResourceIdentifier resource) =>
            database.AllObjects.OfType<MapFeatureSource>().FirstOrDefault(s => !s.IsErased && s.ResourceId == resource.ToString())
            ?? throw new ArgumentException($"The feature source {resource} does not exist.");

        public MgStringCollection GetSchemas(MgResourceIdentifier resource) => new MgStringCollection(new[] { Source(resource).Schema });

        public MgStringCollection GetClasses(MgResourceIdentifier resource, string schemaName)
        {
            var source = Source(resource);
            return new MgStringCollection(schemaName == source.Schema ? source.Classes.Select(c => (string)c["name"]) : Enumerable.Empty<string>());
        }

        public MgClassDefinition GetClassDefinition(MgResourceIdentifier resource, string schemaName, string className)
        {
            var source = Source(resource);
            if (schemaName != source.Schema) throw new ArgumentException($"The schema {schemaName} is not in {resource}.");
            return new MgClassDefinition(source.Class(className));
        }

        /// <summary>The rows of the class (name with or without its schema) that pass the filter, in the order of the ordering properties.</summary>
        public MgFeatureReader SelectFeatures(MgResourceIdentifier resource, string className, MgFeatureQueryOptions options)
        {
            var source = Source(resource);
            var name = className.Contains(':') ? className.Substring(className.IndexOf(':') + 1) : className;
            var definition = new MgClassDefinition(source.Class(name));
            var rows = source.Rows(name).Where(r => Matches(options?.Filter, r.Values));
            if (options != null && options.Ordering.Count > 0)
            {
                IOrderedEnumerable<(JsonObject Values, JsonNode Geometry)> ordered = null;
                foreach (var property in options.Ordering)
                {
                    Func<(JsonObject Values, JsonNode Geometry), IComparable> key = r => SortKey(r.Values[property]);
                    ordered = options.Descending
                        ? ordered == null ? rows.OrderByDescending(key) : ordered.ThenByDescending(key)
                        : ordered == null ? rows.OrderBy(key) : ordered.ThenBy(key);
                }
                rows = ordered;
            }
            return new MgFeatureReader(definition, rows.ToList());
        }

        private static IComparable SortKey(JsonNode value) =>
            value is JsonValue v && v.TryGetValue<double>(out var d) ? (IComparable)(0, d, "") : (1, 0.0, value?.ToString() ?? "");

        private static readonly Regex comparison = new Regex(@"^\s*(\w+)\s*(=|<>)\s*(NULL|'(?:[^']|'')*'|-?[\d.]+)\s*$", RegexOptions.IgnoreCase);

        internal static bool Matches(string filter, JsonObject row)
        {
            if (string.IsNullOrWhiteSpace(filter)) return true;
            // Only = and <> comparisons joined by OR are understood in this stub, and a filter
            // with AND, LIKE, <, > or parentheses throws ArgumentException, unlike MapGuide, whose
            // FDO filters accept these.
            return Regex.Split(filter, @"\s+OR\s+", RegexOptions.IgnoreCase).Any(term =>
            {
                var m = comparison.Match(term);
                if (!m.Success) throw new ArgumentException("Unsupported filter " + term);
                var key = row.Select(p => p.Key).FirstOrDefault(k => string.Equals(k, m.Groups[1].Value, StringComparison.OrdinalIgnoreCase));
                var value = key == null ? null : row[key];
                var literal = m.Groups[3].Value;
                if (value == null || literal.Equals("NULL", StringComparison.OrdinalIgnoreCase)) return false;
                bool equal = literal.StartsWith("'")
                    ? value.ToString() == literal.Substring(1, literal.Length - 2).Replace("''", "'")
                    : double.TryParse(value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var d)
                        ? d == double.Parse(literal, CultureInfo.InvariantCulture)
                        : value.ToString() == literal;
                return m.Groups[2].Value == "=" ? equal : !equal;
            });
        }
    }
}
