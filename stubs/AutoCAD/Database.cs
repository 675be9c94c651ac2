// Stand-in for AutoCAD's Database, transactions, symbol tables and dictionaries. The drawing file is the
// stand-in's own JSON form (see DrawingFile.cs).
using System.IO;
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum DwgVersion { Current = 33, AC1027 = 31, AC1032 = 33, Newest = 33 }
    public enum FindFileHint { Default = 0 }

    public class HostApplicationServices
    {
        public static Database WorkingDatabase { get; set; }
        public static HostApplicationServices Current { get; } = new HostApplicationServices();
        /// <summary>
        /// Looks only at the name as given, relative to the working directory, in this stub;
        /// AutoCAD also searches the drawing's folder and the support paths.
        /// </summary>
        public string FindFile(string fileName, Database db, FindFileHint hint) =>
            File.Exists(fileName) ? Path.GetFullPath(fileName) : throw new Runtime.Exception(ErrorStatus.NotApplicable, fileName + " not found.");
    }

    public partial class Database : RXObject
    {
        private readonly Dictionary<long, DBObject> objects = new Dictionary<long, DBObject>();
        private long nextHandle = 0x100;

        public ObjectId BlockTableId { get; }
        public ObjectId LayerTableId { get; }
        public ObjectId TextStyleTableId { get; }
        public ObjectId LinetypeTableId { get; }
        public ObjectId RegAppTableId { get; }
        public ObjectId DimStyleTableId { get; }
        public ObjectId UcsTableId { get; }
        public ObjectId ViewTableId { get; }
        public ObjectId ViewportTableId { get; }
        public ObjectId NamedObjectsDictionaryId { get; }
        public ObjectId ModelSpaceId { get; }
        /// <summary>
        /// Always model space in this stub; AutoCAD gives paper space when a layout is current.
        /// </summary>
        public ObjectId CurrentSpaceId => ModelSpaceId;
        public ObjectId Clayer { get; set; }
        public ObjectId Textstyle { get; set; }
        public string Filename { get; private set; } = string.Empty;
        public string OriginalFileName => Filename;
        public TransactionManager TransactionManager { get; }
        public UnitsValue Insunits { get; set; } = UnitsValue.Meters;
        /// <summary>
        /// A plain 1 in this stub; in AutoCAD this property is the current annotation scale object.
        /// </summary>
        public double Cannoscale => 1;

        public event ObjectEventHandler ObjectAppended;
        public event ObjectEventHandler ObjectModified;
        public event ObjectErasedEventHandler ObjectErased;

        public Database() : this(true, true) { }

        /// <summary>
        /// Both arguments are ignored in this stub, which always builds the default tables and
        /// records; AutoCAD builds an empty database when buildDefaultDrawing is false.
        /// </summary>
        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            TransactionManager = new TransactionManager(this);
            BlockTableId = AddObject(new BlockTable(), ObjectId.Null, 1);
            LayerTableId = AddObject(new LayerTable(), ObjectId.Null, 2);
            TextStyleTableId = AddObject(new TextStyleTable(), ObjectId.Null, 3);
            LinetypeTableId = AddObject(new LinetypeTable(), ObjectId.Null, 5);
            RegAppTableId = AddObject(new RegAppTable(), ObjectId.Null, 9);
            DimStyleTableId = AddObject(new DimStyleTable(), ObjectId.Null, 0xA);
            UcsTableId = AddObject(new UcsTable(), ObjectId.Null, 7);
            ViewTableId = AddObject(new ViewTable(), ObjectId.Null, 6);
            ViewportTableId = AddObject(new ViewportTable(), ObjectId.Null, 8);
            NamedObjectsDictionaryId = AddObject(new DBDictionary(), ObjectId.Null, 0xC);
            ModelSpaceId = AddRecord(BlockTableId, new BlockTableRecord { Name = BlockTableRecord.ModelSpace }, 0x1F);
            AddRecord(BlockTableId, new BlockTableRecord { Name = BlockTableRecord.PaperSpace }, 0x1E);
            Clayer = AddRecord(LayerTableId, new LayerTableRecord { Name = "0" }, 0x10);
            Textstyle = AddRecord(TextStyleTableId, new TextStyleTableRecord { Name = "Standard" }, 0x11);
            foreach (var lt in new[] { "ByBlock", "ByLayer", "Continuous" })
                AddRecord(LinetypeTableId, new LinetypeTableRecord { Name = lt }, 0x12 + Array.IndexOf(new[] { "ByBlock", "ByLayer", "Continuous" }, lt));
            AddRecord(RegAppTableId, new RegAppTableRecord { Name = "ACAD" }, 0x15);
            foreach (var o in objects.Values) o.IsNewObject = false;
        }

        private ObjectId AddRecord(ObjectId tableId, SymbolTableRecord record, long handle)
        {
            var id = AddObject(record, tableId, handle);
            ((SymbolTable)tableId.Target).Records.Add(id);
            return id;
        }

        internal DBObject GetTarget(long handle) => objects.TryGetValue(handle, out var o) ? o : null;

        internal IEnumerable<DBObject> AllObjects => objects.Values;

        /// <summary>Adds an object to the database with a new handle (or the given one) and returns its id.</summary>
        internal ObjectId AddObject(DBObject obj, ObjectId owner, long handle = 0)
        {
            if (!obj.ObjectId.IsNull)
                throw new Runtime.Exception(ErrorStatus.DuplicateKey, "The object is already in a database.");
            if (handle == 0) handle = nextHandle++;
            else if (handle >= nextHandle) nextHandle = handle + 1;
            if (objects.ContainsKey(handle))
                throw new Runtime.Exception(ErrorStatus.DuplicateKey, "Handle " + handle.ToString("X") + " is in use.");
            var id = new ObjectId(this, handle);
            obj.ObjectId = id;
            obj.Database = this;
            obj.OwnerId = owner;
            obj.IsWriteEnabled = true;
            objects[handle] = obj;
            TransactionManager.TopTransaction?.Created(obj);
            ObjectAppended?.Invoke(this, new ObjectEventArgs(obj));
            return id;
        }

        internal void ReserveHandle(long handle) => nextHandle = Math.Max(nextHandle, handle + 1);

        internal void Remove(DBObject obj) => objects.Remove(obj.Handle.Value);

        internal void RaiseModified(DBObject obj)
        {
            ObjectModified?.Invoke(this, new ObjectEventArgs(obj));
            obj.RaiseModified();
        }

        internal void RaiseErased(DBObject obj) => ObjectErased?.Invoke(this, new ObjectErasedEventArgs(obj, obj.IsErased));

        /// <summary>
        /// createIfNotFound and identifier are ignored in this stub, so an unknown handle always
        /// throws; AutoCAD can hand out an id for an unknown handle when createIfNotFound is true.
        /// </summary>
        public ObjectId GetObjectId(bool createIfNotFound, Handle handle, int identifier) =>
            objects.ContainsKey(handle.Value) ? new ObjectId(this, handle.Value) : throw new Runtime.Exception(ErrorStatus.InvalidKey, "No object has handle " + handle);

        public bool TryGetObjectId(Handle handle, out ObjectId id)
        {
            id = objects.ContainsKey(handle.Value) ? new ObjectId(this, handle.Value) : ObjectId.Null;
            return !id.IsNull;
        }

        internal ObjectId GetLayerId(string name)
        {
            var table = (LayerTable)LayerTableId.Target;
            return table.Has(name) ? table[name] : ObjectId.Null;
        }

        /// <summary>Adds an object that no symbol table or dictionary owns, as AddDBObject does.</summary>
        public ObjectId AddDBObject(DBObject obj) => AddObject(obj, ObjectId.Null);

        public void ReadDwgFile(string fileName, FileShare share, bool allowCPConversion, string password) => ReadDrawing(fileName);
        public void ReadDwgFile(string fileName, FileOpenMode mode, bool allowCPConversion, string password) => ReadDrawing(fileName);

        private void ReadDrawing(string fileName)
        {
            DrawingFile.Read(this, fileName);
            Filename = Path.GetFullPath(fileName);
        }

        /// <summary>
        /// The version is ignored in this stub; AutoCAD writes the drawing in the requested DWG
        /// version.
        /// </summary>
        public void SaveAs(string fileName, DwgVersion version)
        {
            DrawingFile.Write(this, fileName);
            Filename = Path.GetFullPath(fileName);
        }

        public void SaveAs(string fileName, bool bBakAndRename, DwgVersion version, object security) => SaveAs(fileName, version);

        /// <summary>
        /// Empty in this stub; AutoCAD reads all objects in and then, if asked, closes the file.
        /// </summary>
        public void CloseInput(bool closeFile) { }

        public override string ToString() => Filename;
    }

    public enum FileOpenMode { OpenForReadAndReadShare = 1, OpenForReadAndWriteNoShare = 2, OpenForReadAndAllShare = 3, OpenTryForReadShare = 4 }

    public class TransactionManager : RXObject
    {
        // Each flow of execution (a thread, a task) has its own stack of transactions: the parts open
        // objects from Task.Run as well.
        private readonly AsyncLocal<System.Collections.Immutable.ImmutableStack<Transaction>> transactions = new AsyncLocal<System.Collections.Immutable.ImmutableStack<Transaction>>();
        private System.Collections.Immutable.ImmutableStack<Transaction> Stack => transactions.Value ?? System.Collections.Immutable.ImmutableStack<Transaction>.Empty;
        public Database Database { get; }
        public TransactionManager(Database db) { Database = db; }
        public Transaction TopTransaction => Stack.IsEmpty ? null : Stack.Peek();
        /// <summary>Raised when a transaction has committed and its objects' events were raised.</summary>
        public event EventHandler TransactionEnded;
        internal void RaiseEnded(Transaction t) => TransactionEnded?.Invoke(t, EventArgs.Empty);
        public int NumberOfActiveTransactions => Stack.Count();
        public virtual Transaction StartTransaction()
        {
            var t = new Transaction(this);
            transactions.Value = Stack.Push(t);
            return t;
        }
        public virtual OpenCloseTransaction StartOpenCloseTransaction()
        {
            var t = new OpenCloseTransaction(this);
            transactions.Value = Stack.Push(t);
            return t;
        }
        internal void End(Transaction t)
        {
            if (!Stack.IsEmpty && Stack.Peek() == t) transactions.Value = Stack.Pop();
        }
        public void AddNewlyCreatedDBObject(DBObject obj, bool add) => TopTransaction?.AddNewlyCreatedDBObject(obj, add);
        public DBObject GetObject(ObjectId id, OpenMode mode) => TopTransaction.GetObject(id, mode);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => TopTransaction.GetObject(id, mode, openErased);
        /// <summary>
        /// Empty in this stub, like FlushGraphics; AutoCAD updates the display.
        /// </summary>
        public void QueueForGraphicsFlush() { }
        public void FlushGraphics() { }
    }

    /// <summary>
    /// Objects are live: GetObject hands out the database's own object. Abort takes back the objects
    /// created and restores the data of the objects opened for write.
    /// </summary>
    public class Transaction : RXObject
    {
        private readonly TransactionManager manager;
        private readonly List<DBObject> created = new List<DBObject>();
        private readonly Dictionary<DBObject, (JsonObject Data, bool Erased)> snapshots = new Dictionary<DBObject, (JsonObject, bool)>();
        private bool ended;

        internal Transaction(TransactionManager manager) { this.manager = manager; }

        public TransactionManager TransactionManager => manager;

        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => GetObject(id, mode, openErased, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            if (id.IsNull)
                throw new Runtime.Exception(ErrorStatus.NullObjectId);
            var obj = id.Target ?? throw new Runtime.Exception(ErrorStatus.InvalidInput, "No object " + id);
            if (obj.IsErased && !openErased)
                throw new Runtime.Exception(ErrorStatus.WasErased);
            if (mode == OpenMode.ForWrite)
                Snapshot(obj);
            obj.IsWriteEnabled = mode == OpenMode.ForWrite || obj.IsNewObject;
            return obj;
        }

        internal void Snapshot(DBObject obj)
        {
            if (created.Contains(obj) || snapshots.ContainsKey(obj)) return;
            var data = new JsonObject();
            obj.WriteData(data);
            snapshots[obj] = (data, obj.IsErased);
        }

        internal void Created(DBObject obj) => created.Add(obj);

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            if (!add && obj.Database != null)
                obj.Database.Remove(obj);
        }

        public void Commit()
        {
            if (ended) throw new Runtime.Exception(ErrorStatus.NotApplicable, "The transaction has ended.");
            ended = true;
            manager.End(this);
            var outer = manager.TopTransaction;
            foreach (var obj in created) { obj.IsNewObject = false; outer?.Created(obj); }
            foreach (var kv in snapshots)
            {
                if (outer != null && !outer.snapshots.ContainsKey(kv.Key) && !outer.created.Contains(kv.Key))
                    outer.snapshots[kv.Key] = kv.Value;
                if (kv.Key.IsErased != kv.Value.Erased)
                    kv.Key.Database?.RaiseErased(kv.Key);
                if (!kv.Key.IsErased)
                    kv.Key.Database?.RaiseModified(kv.Key);
            }
            foreach (var obj in created.Concat(snapshots.Keys)) obj.IsWriteEnabled = false;
            manager.RaiseEnded(this);
        }

        public void Abort()
        {
            if (ended) return;
            ended = true;
            manager.End(this);
            foreach (var obj in created)
                obj.Database?.Remove(obj);
            foreach (var kv in snapshots)
            {
                kv.Key.ReadData(kv.Value.Data);
                kv.Key.IsErased = kv.Value.Erased;
                kv.Key.IsWriteEnabled = false;
            }
        }

        public ObjectId[] GetAllObjects() => created.Concat(snapshots.Keys).Select(o => o.ObjectId).ToArray();

        protected override void Dispose(bool disposing) => Abort();
    }

    public class OpenCloseTransaction : Transaction
    {
        internal OpenCloseTransaction(TransactionManager manager) : base(manager) { }
    }
}
