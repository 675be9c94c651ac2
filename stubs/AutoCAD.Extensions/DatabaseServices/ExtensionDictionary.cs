// Stand-in for AutoCAD.Extensions.DatabaseServices.ExtensionDictionary: named values of an object, each an
// Xrecord in a dictionary of the given name inside the object's extension dictionary.
using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.DatabaseServices
{
    public sealed class ExtensionDictionary : IDisposable
    {
        private readonly DBDictionary dictionary;

        private ExtensionDictionary(DBDictionary dictionary) { this.dictionary = dictionary; }

        public static ExtensionDictionary Get(ObjectId id, string name, OpenMode mode) => Get(id.GetObject(mode), name, mode);

        /// <summary>
        /// The object's dictionary of that name; for write it is created where missing, for read a missing
        /// one gives no values.
        /// </summary>
        public static ExtensionDictionary Get(DBObject obj, string name, OpenMode mode)
        {
            if (mode == OpenMode.ForWrite)
            {
                obj.CreateExtensionDictionary();
                var ext = (DBDictionary)obj.ExtensionDictionary.GetObject(OpenMode.ForWrite);
                if (!ext.Contains(name))
                    ext.SetAt(name, new DBDictionary());
                return new ExtensionDictionary((DBDictionary)ext.GetAt(name).GetObject(OpenMode.ForWrite));
            }
            if (obj.ExtensionDictionary.IsNull)
                return new ExtensionDictionary(null);
            var extension = (DBDictionary)obj.ExtensionDictionary.GetObject(OpenMode.ForRead);
            return new ExtensionDictionary(extension.Contains(name) ? (DBDictionary)extension.GetAt(name).GetObject(OpenMode.ForRead) : null);
        }

        public void Set(string key, params string[] values) => SetValues(key, values.Select(v => new TypedValue((int)DxfCode.Text, v)));
        public void Set(string key, params double[] values) => SetValues(key, values.Select(v => new TypedValue((int)DxfCode.Real, v)));
        public void Set(string key, params int[] values) => SetValues(key, values.Select(v => new TypedValue((int)DxfCode.Int32, v)));
        public void Set(string key, params bool[] values) => SetValues(key, values.Select(v => new TypedValue((int)DxfCode.Int16, (short)(v ? 1 : 0))));

        public void SetObjectId(string key, bool softPointer, params ObjectId[] ids) =>
            SetValues(key, ids.Select(id => new TypedValue((int)(softPointer ? DxfCode.SoftPointerId : DxfCode.HardPointerId), id)));

        private void SetValues(string key, IEnumerable<TypedValue> values)
        {
            if (dictionary.Contains(key))
                ((Xrecord)dictionary.GetAt(key).GetObject(OpenMode.ForWrite)).Data = new ResultBuffer(values.ToArray());
            else
                dictionary.SetAt(key, new Xrecord { Data = new ResultBuffer(values.ToArray()) });
        }

        /// <summary>The first value of the key, or the type's default where the key is missing.</summary>
        public T Get<T>(string key) => GetMany<T>(key).FirstOrDefault();

        public T[] GetMany<T>(string key)
        {
            if (dictionary == null || !dictionary.Contains(key))
                return new T[0];
            var data = ((Xrecord)dictionary.GetAt(key).GetObject(OpenMode.ForRead)).Data;
            return data == null ? new T[0] : data.Select(v => (T)Convert(v.Value, typeof(T))).ToArray();
        }

        private object Convert(object value, Type type)
        {
            if (type == typeof(ObjectId))
                return ToObjectId(dictionary.Database, value);
            if (type == typeof(bool))
                return System.Convert.ToInt32(value) != 0;
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>A stored id: a drawing read from its file gives the stored ids back as handles.</summary>
        internal static ObjectId ToObjectId(Database db, object value)
        {
            if (value is not string handle) return value as ObjectId? ?? ObjectId.Null;
            var h = System.Convert.ToInt64(handle, 16);
            return h != 0 && db.TryGetObjectId(new Handle(h), out var id) ? id : ObjectId.Null;
        }

        public void Dispose() { }
    }
}
