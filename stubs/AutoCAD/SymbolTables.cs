// Stand-in for AutoCAD's symbol tables (blocks, layers, text styles, line types, ...) and dictionaries.
using System.Collections;
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class SymbolTable : DBObject, IEnumerable
    {
        internal List<ObjectId> Records { get; } = new List<ObjectId>();
        private IEnumerable<ObjectId> Live => Records.Where(id => id.IsValid && !id.IsErased);
        public bool Has(string name) => Find(name) != null;
        public bool Has(ObjectId id) => Records.Contains(id);
        public ObjectId this[string name] => Find(name)?.ObjectId ?? throw new Runtime.Exception(ErrorStatus.KeyNotFound, name);
        private SymbolTableRecord Find(string name) =>
            Live.Select(id => (SymbolTableRecord)id.Target).FirstOrDefault(r => string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));
        public ObjectId Add(SymbolTableRecord record)
        {
            if (Has(record.Name))
                throw new Runtime.Exception(ErrorStatus.DuplicateKey, record.Name);
            var id = Database.AddObject(record, ObjectId);
            Records.Add(id);
            return id;
        }
        public IEnumerator GetEnumerator() => Live.ToList().GetEnumerator();
        /// <summary>
        /// Returns the table itself, and its enumeration still skips erased records, unlike
        /// AutoCAD, where this view also yields them.
        /// </summary>
        public SymbolTable IncludingErased => this;
    }

    public abstract class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
        /// <summary>
        /// Fixed values here; in AutoCAD they depend on whether the record comes from an external
        /// reference.
        /// </summary>
        public bool IsDependent => false;
        public bool IsResolved => true;
        protected internal override void ReadData(JsonObject data) => Name = (string)data["name"];
        protected internal override void WriteData(JsonObject data) => data["name"] = Name;
        /// <summary>A record named in the drawing file goes into its table.</summary>
        internal abstract ObjectId TableId(Database db);
        protected internal override ObjectId DefaultOwner(Database db) => TableId(db);
    }

    public class BlockTable : SymbolTable { }
    public class LayerTable : SymbolTable { }
    public class TextStyleTable : SymbolTable { }
    public class LinetypeTable : SymbolTable { }
    public class RegAppTable : SymbolTable { }
    public class DimStyleTable : SymbolTable { }
    public class UcsTable : SymbolTable { }
    public class ViewTable : SymbolTable { }
    public class ViewportTable : SymbolTable { }

    public class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        public const string ModelSpace = "*Model_Space";
        public const string PaperSpace = "*Paper_Space";
        /// <summary>
        /// Here any name starting with "*" counts as a layout, so IsAnonymous is never true; in
        /// AutoCAD only layout blocks are layouts, and blocks such as *U ones are anonymous.
        /// </summary>
        public bool IsLayout => Name.StartsWith("*");
        public bool IsAnonymous => Name.StartsWith("*") && !IsLayout;
        /// <summary>
        /// Always false in this stub; in AutoCAD it is true for an attached external reference.
        /// </summary>
        public bool IsFromExternalReference => false;
        public Geometry.Point3d Origin { get; set; }
        internal override ObjectId TableId(Database db) => db.BlockTableId;

        private IEnumerable<ObjectId> Entities => Database == null ? Enumerable.Empty<ObjectId>()
            : Database.AllObjects.Where(o => o is Entity && o.OwnerId == ObjectId && !o.IsErased).Select(o => o.ObjectId).OrderBy(id => id.Handle.Value).ToList();

        public ObjectId AppendEntity(Entity entity) => Database.AddObject(entity, ObjectId);
        public IEnumerator<ObjectId> GetEnumerator() => Entities.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        /// <summary>
        /// Also returns the record itself, so erased entities stay out of the enumeration, unlike
        /// AutoCAD's view.
        /// </summary>
        public BlockTableRecord IncludingErased => this;
    }

    public class LayerTableRecord : SymbolTableRecord
    {
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByAci, 7);
        public bool IsOff { get; set; }
        public bool IsFrozen { get; set; }
        public bool IsLocked { get; set; }
        public bool IsPlottable { get; set; } = true;
        public bool IsHidden { get; set; }
        public ObjectId LinetypeObjectId { get; set; }
        public LineWeight LineWeight { get; set; } = LineWeight.ByLineWeightDefault;
        public string Description { get; set; }
        internal override ObjectId TableId(Database db) => db.LayerTableId;
        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            Color = Color.FromColorIndex(ColorMethod.ByAci, (short)((int?)data["color"] ?? 7));
            IsOff = (bool?)data["off"] ?? false;
            IsFrozen = (bool?)data["frozen"] ?? false;
            IsLocked = (bool?)data["locked"] ?? false;
        }
        /// <summary>
        /// Only the name, ACI colour and the off, frozen and locked flags are written, so true
        /// colour, linetype, lineweight, plot and hidden flags and description are lost on save and
        /// reload, unlike a DWG layer.
        /// </summary>
        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["color"] = (int)Color.ColorIndex;
            if (IsOff) data["off"] = true;
            if (IsFrozen) data["frozen"] = true;
            if (IsLocked) data["locked"] = true;
        }
    }

    public partial class TextStyleTableRecord : SymbolTableRecord
    {
        public double TextSize { get; set; }
        public string FileName { get; set; } = "arial.ttf";
        internal override ObjectId TableId(Database db) => db.TextStyleTableId;
    }

    public class LinetypeTableRecord : SymbolTableRecord
    {
        public string AsciiDescription { get; set; }
        internal override ObjectId TableId(Database db) => db.LinetypeTableId;
    }

    public class RegAppTableRecord : SymbolTableRecord
    {
        internal override ObjectId TableId(Database db) => db.RegAppTableId;
    }

    public class DimStyleTableRecord : SymbolTableRecord
    {
        internal override ObjectId TableId(Database db) => db.DimStyleTableId;
    }

    /// <summary>A dictionary of named objects, owned by the database or by an object (extension dictionary).</summary>
    public class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>
    {
        private readonly SortedDictionary<string, ObjectId> entries = new SortedDictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);
        private IEnumerable<KeyValuePair<string, ObjectId>> Live => entries.Where(e => e.Value.IsValid && !e.Value.IsErased);
        public int Count => Live.Count();
        public bool Contains(string key) => Live.Any(e => string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase));
        public bool Contains(ObjectId id) => Live.Any(e => e.Value == id);
        public ObjectId GetAt(string key) => Contains(key) ? entries[key] : throw new Runtime.Exception(ErrorStatus.KeyNotFound, key);
        public ObjectId this[string key] => GetAt(key);
        public ObjectId SetAt(string key, DBObject value)
        {
            if (value.ObjectId.IsNull)
                Database.AddObject(value, ObjectId);
            else
                value.OwnerId = ObjectId;
            Database.TransactionManager.TopTransaction?.Snapshot(this);
            entries[key] = value.ObjectId;
            return value.ObjectId;
        }
        public void Remove(string key)
        {
            Database?.TransactionManager.TopTransaction?.Snapshot(this);
            entries.Remove(key);
        }
        public void Remove(ObjectId id)
        {
            foreach (var key in entries.Where(e => e.Value == id).Select(e => e.Key).ToList())
                Remove(key);
        }
        public string NameAt(ObjectId id) => Live.FirstOrDefault(e => e.Value == id).Key;
        public IEnumerator<DBDictionaryEntry> GetEnumerator() => Live.Select(e => new DBDictionaryEntry(e.Key, e.Value)).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        protected internal override void ReadData(JsonObject data)
        {
            entries.Clear();
            if (data["entries"] is JsonObject e)
                foreach (var kv in e)
                    entries[kv.Key] = new ObjectId(Database, Convert.ToInt64((string)kv.Value, 16));
        }
        protected internal override void WriteData(JsonObject data)
        {
            var e = new JsonObject();
            foreach (var kv in entries.Where(kv => kv.Value.IsValid)) e[kv.Key] = kv.Value.Handle.ToString();
            data["entries"] = e;
        }
    }

    public struct DBDictionaryEntry
    {
        public string Key { get; }
        public ObjectId Value { get; }
        public DBDictionaryEntry(string key, ObjectId value) { Key = key; Value = value; }
    }

    /// <summary>Application data stored in a dictionary.</summary>
    public class Xrecord : DBObject
    {
        public ResultBuffer Data { get; set; }
        protected internal override void ReadData(JsonObject data) => Data = ResultBuffer.FromJson(data["data"] as JsonArray);
        protected internal override void WriteData(JsonObject data) { if (Data != null) data["data"] = Data.ToJson(); }
    }
}
