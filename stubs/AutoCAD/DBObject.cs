// Stand-in for AutoCAD's database objects: ObjectId, Handle, DBObject, Entity and the drawable base.
// Objects live in their Database and are handed out as they are (no copies); the drawing file form of
// each type is written and read by its ReadData/WriteData.
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public abstract partial class Drawable : RXObject
    {
        public virtual bool IsPersistent => true;
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId Id => Autodesk.AutoCAD.DatabaseServices.ObjectId.Null;
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead = 0, ForWrite = 1, ForNotify = 2 }

    public struct Handle : IEquatable<Handle>
    {
        public long Value { get; }
        public Handle(long value) { Value = value; }
        public bool IsNull => Value == 0;
        public bool Equals(Handle o) => Value == o.Value;
        public override bool Equals(object o) => o is Handle h && Equals(h);
        public override int GetHashCode() => Value.GetHashCode();
        public static bool operator ==(Handle a, Handle b) => a.Value == b.Value;
        public static bool operator !=(Handle a, Handle b) => a.Value != b.Value;
        public override string ToString() => Value.ToString("X");
    }

    public struct ObjectId : IEquatable<ObjectId>, IComparable<ObjectId>
    {
        private readonly Database database;
        private readonly long handle;
        internal ObjectId(Database db, long handle) { database = db; this.handle = handle; }
        public static ObjectId Null => default;
        public bool IsNull => database == null || handle == 0;
        public Database Database => database;
        public Handle Handle => new Handle(handle);
        public long OldId => handle;
        public IntPtr OldIdPtr => new IntPtr(handle);
        internal DBObject Target => IsNull ? null : database.GetTarget(handle);
        public bool IsValid => Target != null;
        public bool IsErased => Target?.IsErased ?? false;
        public bool IsEffectivelyErased => IsErased;
        public bool IsResident => IsValid;
        public bool IsWellBehaved => IsValid && !IsErased;
        public RXClass ObjectClass => Target == null ? null : RXClass.GetClass(Target.GetType());
        public DBObject GetObject(OpenMode mode) => GetObject(mode, false, false);
        public DBObject GetObject(OpenMode mode, bool openErased) => GetObject(mode, openErased, false);
        public DBObject GetObject(OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            var top = database?.TransactionManager.TopTransaction;
            if (top == null)
                throw new Runtime.Exception(ErrorStatus.NotApplicable, "No transaction is active.");
            return top.GetObject(this, mode, openErased, forceOpenOnLockedLayer);
        }
        [Obsolete("Use a transaction.")]
        public DBObject Open(OpenMode mode) => GetObject(mode);
        public bool Equals(ObjectId o) => handle == o.handle && (handle == 0 || database == o.database);
        public override bool Equals(object o) => o is ObjectId id && Equals(id);
        public override int GetHashCode() => handle.GetHashCode();
        public int CompareTo(ObjectId o) => handle.CompareTo(o.handle);
        public static bool operator ==(ObjectId a, ObjectId b) => a.Equals(b);
        public static bool operator !=(ObjectId a, ObjectId b) => !a.Equals(b);
        public static bool operator <(ObjectId a, ObjectId b) => a.handle < b.handle;
        public static bool operator >(ObjectId a, ObjectId b) => a.handle > b.handle;
        public override string ToString() => "(" + handle + ")";
    }

    public class ObjectIdCollection : List<ObjectId>
    {
        public ObjectIdCollection() { }
        public ObjectIdCollection(ObjectId[] ids) : base(ids) { }
        public ObjectIdCollection(IEnumerable<ObjectId> ids) : base(ids) { }
    }

    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);
    public class ObjectEventArgs : EventArgs
    {
        public DBObject DBObject { get; }
        public ObjectEventArgs(DBObject obj) { DBObject = obj; }
    }
    public delegate void ObjectErasedEventHandler(object sender, ObjectErasedEventArgs e);
    public class ObjectErasedEventArgs : ObjectEventArgs
    {
        public bool Erased { get; }
        public ObjectErasedEventArgs(DBObject obj, bool erased) : base(obj) { Erased = erased; }
    }

    public abstract partial class DBObject : GraphicsInterface.Drawable
    {
        public ObjectId ObjectId { get; internal set; }
        public override ObjectId Id => ObjectId;
        public Handle Handle => ObjectId.Handle;
        public Database Database { get; internal set; }
        public ObjectId OwnerId { get; set; }
        public bool IsErased { get; internal set; }
        public bool IsNewObject { get; internal set; } = true;
        public bool IsWriteEnabled { get; internal set; }
        /// <summary>
        /// Always true in this stub, whatever mode the object was opened in; in AutoCAD it tells
        /// whether the object is open for read.
        /// </summary>
        public bool IsReadEnabled => true;
        public bool IsModified { get; internal set; }
        public bool IsUndoing => false;
        public bool IsAProxy => false;
        public ObjectId ExtensionDictionary { get; internal set; }

        /// <summary>Raised when the object was changed and its transaction commits.</summary>
        public event EventHandler Modified;
        public event ObjectErasedEventHandler Erased;

        public void UpgradeOpen() => IsWriteEnabled = true;
        public void DowngradeOpen() => IsWriteEnabled = false;
        /// <summary>
        /// Empty in this stub, like the next method; in AutoCAD these change the object's open
        /// state between notify and write.
        /// </summary>
        public void UpgradeFromNotify() { }
        public void DowngradeToNotify(bool wasWritten) { }

        public void Erase() => Erase(true);
        public void Erase(bool erasing)
        {
            if (IsErased == erasing) return;
            Database?.TransactionManager.TopTransaction?.Snapshot(this);
            IsErased = erasing;
            Erased?.Invoke(this, new ObjectErasedEventArgs(this, erasing));
        }

        public void CreateExtensionDictionary()
        {
            if (!ExtensionDictionary.IsNull || Database == null) return;
            var dict = new DBDictionary();
            ExtensionDictionary = Database.AddObject(dict, ObjectId);
            Database.TransactionManager.TopTransaction?.AddNewlyCreatedDBObject(dict, true);
        }

        public virtual object Clone()
        {
            var copy = (DBObject)Activator.CreateInstance(GetType(), true);
            var data = new JsonObject();
            WriteData(data);
            copy.ReadData(data);
            return copy;
        }

        internal void RaiseModified() => Modified?.Invoke(this, EventArgs.Empty);

        /// <summary>Reads the object's own data from its drawing-file form.</summary>
        protected internal virtual void ReadData(JsonObject data) { }

        /// <summary>Writes the object's own data in its drawing-file form.</summary>
        protected internal virtual void WriteData(JsonObject data) { }

        /// <summary>The owner that a new object of this type gets when the drawing file names none.</summary>
        protected internal virtual ObjectId DefaultOwner(Database db) => db.NamedObjectsDictionaryId;
    }

    public abstract partial class Entity : DBObject
    {
        private string layer = "0";
        /// <summary>
        /// The setter takes any name in this stub; AutoCAD throws when the drawing has no layer of
        /// that name.
        /// </summary>
        public string Layer
        {
            get => layer;
            set => layer = value;
        }
        public ObjectId LayerId
        {
            get => Database?.GetLayerId(layer) ?? ObjectId.Null;
            set => layer = ((LayerTableRecord)value.Target)?.Name ?? "0";
        }
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByLayer, 256);
        public int ColorIndex { get => Color.ColorIndex; set => Color = Color.FromColorIndex(ColorMethod.ByAci, (short)value); }
        public string Linetype { get; set; } = "ByLayer";
        /// <summary>
        /// Kept apart from Linetype in this stub, so setting one leaves the other as it was; in
        /// AutoCAD both refer to the same linetype.
        /// </summary>
        public ObjectId LinetypeId { get; set; }
        public double LinetypeScale { get; set; } = 1;
        public LineWeight LineWeight { get; set; } = LineWeight.ByLayer;
        public bool Visible { get; set; } = true;
        public Transparency Transparency { get; set; }
        public ObjectId BlockId => OwnerId;
        /// <summary>
        /// A fixed name in this stub; AutoCAD gives the name of the block that owns the entity.
        /// </summary>
        public string BlockName => "*Model_Space";

        public virtual Extents3d GeometricExtents
        {
            get
            {
                var points = ExtentPoints().ToList();
                if (points.Count == 0)
                    throw new Runtime.Exception(ErrorStatus.InvalidInput, "The entity has no extents.");
                var ext = new Extents3d(points[0], points[0]);
                foreach (var p in points) ext.AddPoint(p);
                return ext;
            }
        }

        /// <summary>The points whose box is the entity's extents.</summary>
        protected virtual IEnumerable<Point3d> ExtentPoints() => Enumerable.Empty<Point3d>();

        public virtual void TransformBy(Matrix3d transform) => throw new Runtime.Exception(ErrorStatus.NotApplicable, GetType().Name + " cannot be transformed.");
        /// <summary>Breaks the entity into simpler entities (not added to the database).</summary>
        public virtual void Explode(DBObjectCollection entitySet) => throw new Runtime.Exception(ErrorStatus.NotApplicable, GetType().Name + " cannot be exploded.");
        /// <summary>
        /// Empty in this stub, like Unhighlight; AutoCAD changes the entity's highlighting on
        /// screen.
        /// </summary>
        public void Highlight() { }
        public void Unhighlight() { }
        /// <summary>The database's defaults: the entity goes on the current layer.</summary>
        public void SetDatabaseDefaults() => SetDatabaseDefaults(Database ?? HostApplicationServices.WorkingDatabase);
        /// <summary>
        /// Sets only the layer in this stub; AutoCAD also takes color, linetype, lineweight and the
        /// other current defaults from the database.
        /// </summary>
        public void SetDatabaseDefaults(Database db) { if (db?.Clayer.Target is LayerTableRecord current) layer = current.Name; }
        /// <summary>
        /// Copies four properties in this stub; AutoCAD also copies linetype scale, visibility,
        /// transparency and further properties.
        /// </summary>
        public void SetPropertiesFrom(Entity other)
        {
            Layer = other.Layer; Color = other.Color; Linetype = other.Linetype; LineWeight = other.LineWeight;
        }

        protected internal override ObjectId DefaultOwner(Database db) => db.CurrentSpaceId;

        protected internal override void ReadData(JsonObject data)
        {
            layer = (string)data["layer"] ?? "0";
            if (data["color"] != null) ColorIndex = (int)data["color"];
        }

        protected internal override void WriteData(JsonObject data)
        {
            data["layer"] = layer;
            if (Color.ColorIndex != 256) data["color"] = (int)Color.ColorIndex;
        }
    }

    public enum LineWeight { ByLayer = -1, ByBlock = -2, ByLineWeightDefault = -3, LineWeight000 = 0, LineWeight025 = 25, LineWeight050 = 50, LineWeight100 = 100 }

    public struct Transparency
    {
        public byte Alpha { get; }
        public Transparency(byte alpha) { Alpha = alpha; }
    }

    public struct Extents3d
    {
        public Point3d MinPoint { get; private set; }
        public Point3d MaxPoint { get; private set; }
        public Extents3d(Point3d min, Point3d max) { MinPoint = min; MaxPoint = max; }
        public void AddPoint(Point3d p)
        {
            MinPoint = new Point3d(Math.Min(MinPoint.X, p.X), Math.Min(MinPoint.Y, p.Y), Math.Min(MinPoint.Z, p.Z));
            MaxPoint = new Point3d(Math.Max(MaxPoint.X, p.X), Math.Max(MaxPoint.Y, p.Y), Math.Max(MaxPoint.Z, p.Z));
        }
        public void AddExtents(Extents3d e) { AddPoint(e.MinPoint); AddPoint(e.MaxPoint); }
        public void TransformBy(Matrix3d m)
        {
            var a = MinPoint.TransformBy(m); var b = MaxPoint.TransformBy(m);
            MinPoint = a; MaxPoint = a; AddPoint(b);
        }
    }

    public struct Extents2d
    {
        public Point2d MinPoint { get; }
        public Point2d MaxPoint { get; }
        public Extents2d(Point2d min, Point2d max) { MinPoint = min; MaxPoint = max; }
        public Extents2d(double minX, double minY, double maxX, double maxY) : this(new Point2d(minX, minY), new Point2d(maxX, maxY)) { }
    }
}
