// Stand-in for the Cogo point members that the OKSTRA exchange uses (Autodesk.Civil.DatabaseServices): new
// points, their styles, marker rotation and user-defined properties (classifications of typed properties,
// the values kept with each point by property name), and the point description key sets.
using System.Collections;
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;

namespace Autodesk.Civil.ApplicationServices
{
    public partial class CivilDocument
    {
        public UDPClassificationCollection PointUDPClassifications => new UDPClassificationCollection(Database);
        /// <summary>The properties of all classifications.</summary>
        public IEnumerable<UDP> PointUDPs => Database.AllObjects.OfType<UDPClassification>().Where(c => !c.IsErased).SelectMany(c => c.UDPs).ToList();
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    public partial class CogoPointCollection
    {
        /// <summary>A new point at the location, numbered after the highest number in use.</summary>
        public ObjectId Add(Point3d location, bool useNextPointNumber)
        {
            // useNextPointNumber is ignored here, while Civil 3D uses it to choose how the point
            // is numbered: the number is always one above the highest among points not erased, so
            // the first point in an empty drawing gets 1.
            var point = new CogoPoint { Location = location, PointNumber = (uint)(database.AllObjects.OfType<CogoPoint>().Where(p => !p.IsErased).Select(p => p.PointNumber).DefaultIfEmpty(0u).Max() + 1) };
            return database.AddObject(point, database.ModelSpaceId);
        }
    }

    public partial class CogoPoint
    {
        private readonly Dictionary<string, object> udpValues = new Dictionary<string, object>();
        /// <summary>The description after the description keys; here the raw description.</summary>
        public string FullDescription => RawDescription;
        public string DescriptionFormat { get; set; } = "$*";
        public double MarkerRotation { get; set; }
        public ObjectId StyleId { get; set; }
        public ObjectId LabelStyleId { get; set; }

        public string GetUDPValue(UDPString udp) => udpValues.TryGetValue(udp.Name, out var v) ? (string)v : udp.DefaultValue;
        public void SetUDPValue(UDPString udp, string value) { Database?.TransactionManager.TopTransaction?.Snapshot(this); udpValues[udp.Name] = value; }
        public void SetUDPValue(UDPDouble udp, double value) { Database?.TransactionManager.TopTransaction?.Snapshot(this); udpValues[udp.Name] = value; }

        private void ReadOkstra(JsonObject data)
        {
            MarkerRotation = (double?)data["rotation"] ?? 0;
            StyleId = StyleNamed<Styles.PointStyle>((string)data["style"]);
            LabelStyleId = StyleNamed<Styles.LabelStyle>((string)data["labelStyle"]);
            udpValues.Clear();
            foreach (var kv in data["udp"] as JsonObject ?? new JsonObject())
                udpValues[kv.Key] = kv.Value.GetValueKind() == System.Text.Json.JsonValueKind.Number ? (double)kv.Value : (string)kv.Value;
        }

        private ObjectId StyleNamed<T>(string name) where T : Styles.StyleBase =>
            name == null ? ObjectId.Null : Database.AllObjects.OfType<T>().FirstOrDefault(s => s.Name == name)?.ObjectId ?? ObjectId.Null;

        private void WriteOkstra(JsonObject data)
        {
            if (MarkerRotation != 0) data["rotation"] = MarkerRotation;
            if (StyleId.Target is Styles.StyleBase style) data["style"] = style.Name;
            if (LabelStyleId.Target is Styles.StyleBase label) data["labelStyle"] = label.Name;
            if (udpValues.Count > 0)
                data["udp"] = new JsonObject(udpValues.Select(kv => KeyValuePair.Create(kv.Key, kv.Value is double d ? JsonValue.Create(d) : (JsonNode)JsonValue.Create((string)kv.Value))));
        }
    }

    public abstract partial class AttributeTypeInfo
    {
        protected AttributeTypeInfo(string name) { Name = name; }
        public string Name { get; }
    }
    public partial class AttributeTypeInfoString : AttributeTypeInfo { public AttributeTypeInfoString(string name) : base(name) { } }
    public partial class AttributeTypeInfoDouble : AttributeTypeInfo { public AttributeTypeInfoDouble(string name) : base(name) { } }

    public abstract partial class UDP
    {
        public string Name { get; internal set; }
    }
    public partial class UDPString : UDP { public string DefaultValue { get; } = string.Empty; }
    public partial class UDPDouble : UDP { }

    /// <summary>A named group of user-defined properties of points, kept in the drawing.</summary>
    public partial class UDPClassification : DBObject
    {
        private JsonArray properties = new JsonArray();
        public string Name { get; set; }
        public IEnumerable<UDP> UDPs => properties.Select(p => (string)p["type"] == "Double"
            ? (UDP)new UDPDouble { Name = (string)p["name"] } : new UDPString { Name = (string)p["name"] }).ToList();

        public UDPString CreateUDP(AttributeTypeInfoString info) { Add(info.Name, "String"); return new UDPString { Name = info.Name }; }
        public UDPDouble CreateUDP(AttributeTypeInfoDouble info) { Add(info.Name, "Double"); return new UDPDouble { Name = info.Name }; }

        private void Add(string name, string type)
        {
            Database?.TransactionManager.TopTransaction?.Snapshot(this);
            properties.Add(new JsonObject { ["name"] = name, ["type"] = type });
        }

        protected internal override void ReadData(JsonObject data) { Name = (string)data["name"]; properties = (JsonArray)(data["properties"]?.DeepClone() ?? new JsonArray()); }
        protected internal override void WriteData(JsonObject data) { data["name"] = Name; data["properties"] = properties.DeepClone(); }
    }

    public partial class UDPClassificationCollection : IEnumerable<UDPClassification>
    {
        private readonly Database database;
        internal UDPClassificationCollection(Database database) { this.database = database; }
        private IEnumerable<UDPClassification> All => database.AllObjects.OfType<UDPClassification>().Where(c => !c.IsErased);
        public bool Contains(string name) => All.Any(c => c.Name == name);
        public UDPClassification Add(string name)
        {
            if (Contains(name))
                throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.DuplicateKey, name);
            var classification = new UDPClassification { Name = name };
            database.AddObject(classification, database.NamedObjectsDictionaryId);
            return classification;
        }
        public IEnumerator<UDPClassification> GetEnumerator() => All.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A description key: points whose raw description matches the code (with * as wildcard).</summary>
    public partial class PointDescriptionKey : DBObject
    {
        public string Code { get; set; }
        public ObjectId KeySetId { get; internal set; }
        public bool ApplyStyleId { get; set; }
        public ObjectId StyleId { get; set; }
        public bool ApplyLabelStyleId { get; set; }
        public ObjectId LabelStyleId { get; set; }
        public bool ApplyLayerId { get; set; }
        public ObjectId LayerId { get; set; }
        protected internal override void ReadData(JsonObject data) { Code = (string)data["code"]; KeySetId = new ObjectId(Database, Convert.ToInt64((string)data["keySet"], 16)); }
        /// <summary>
        /// Only the code and the key set are written and read back, so the apply flags and the
        /// style and layer ids are lost when the drawing is saved and read again, whereas Civil 3D
        /// keeps them with the key.
        /// </summary>
        protected internal override void WriteData(JsonObject data) { data["code"] = Code; data["keySet"] = KeySetId.Handle.ToString(); }
    }

    public partial class PointDescriptionKeySet : DBObject
    {
        public string Name { get; set; }
        public ObjectIdCollection GetPointDescriptionKeyIds() => new ObjectIdCollection(Database.AllObjects.OfType<PointDescriptionKey>()
            .Where(k => !k.IsErased && k.KeySetId == ObjectId).OrderBy(k => k.Handle.Value).Select(k => k.ObjectId));
        protected internal override void ReadData(JsonObject data) => Name = (string)data["name"];
        protected internal override void WriteData(JsonObject data) => data["name"] = Name;
    }

    public static partial class PointDescriptionKeySetCollection
    {
        public static ObjectIdCollection GetPointDescriptionKeySets(Database database) => new ObjectIdCollection(database.AllObjects.OfType<PointDescriptionKeySet>()
            .Where(s => !s.IsErased).OrderBy(s => s.Handle.Value).Select(s => s.ObjectId));
    }
}
