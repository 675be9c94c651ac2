// The stand-in's drawing file: JSON with the layers and a list of objects, each with its type, handle and
// data. Types are found by name among the DBObject types of the loaded assemblies (short name, or full
// name where two share one).
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public static class DrawingFile
    {
        private static readonly long[] builtIn = { 1, 2, 3, 5, 6, 7, 8, 9, 0xA, 0xC, 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x1E, 0x1F };

        private static List<Type> types;
        private static int assemblyCount;

        public static Type FindType(string name)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (types == null || assemblies.Length != assemblyCount)
            {
                assemblyCount = assemblies.Length;
                types = assemblies
                    .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
                    .Where(t => typeof(DBObject).IsAssignableFrom(t) && !t.IsAbstract)
                    .ToList();
            }
            return types.FirstOrDefault(t => t.FullName == name)
                ?? types.FirstOrDefault(t => t.Name == name)
                ?? throw new Runtime.Exception(ErrorStatus.InvalidInput, "Unknown object type " + name);
        }

        /// <summary>
        /// Takes the place of AutoCAD's Database.ReadDwgFile, which reads binary DWG; this reads
        /// the JSON form that Write produces.
        /// </summary>
        public static void Read(Database db, string fileName)
        {
            var root = JsonNode.Parse(File.ReadAllText(fileName)) as JsonObject
                ?? throw new Runtime.Exception(ErrorStatus.InvalidInput, fileName + " is no drawing.");
            var objectsData = root["objects"] as JsonArray ?? new JsonArray();
            // The insertion units (INSUNITS) by name; metres where the file names none.
            db.Insunits = Enum.Parse<UnitsValue>((string)root["insunits"] ?? nameof(UnitsValue.Meters));
            // New objects (the layers here, and whatever commands create) take handles above the file's.
            foreach (JsonObject o in objectsData)
                if (o["handle"] != null) db.ReserveHandle(Convert.ToInt64((string)o["handle"], 16));
            var layers = (LayerTable)db.LayerTableId.Target;
            foreach (JsonObject l in root["layers"] as JsonArray ?? new JsonArray())
            {
                var name = (string)l["name"];
                var record = layers.Has(name) ? (LayerTableRecord)layers[name].Target : null;
                if (record == null)
                {
                    record = new LayerTableRecord();
                    record.ReadData(l);
                    layers.Records.Add(db.AddObject(record, db.LayerTableId));
                }
                else
                    record.ReadData(l);
            }

            // Objects are added first and read after, so that their data may name each other by handle.
            var loaded = new List<(DBObject Obj, JsonObject Data)>();
            foreach (JsonObject o in objectsData)
            {
                var obj = (DBObject)Activator.CreateInstance(FindType((string)o["type"]), true);
                long handle = o["handle"] != null ? Convert.ToInt64((string)o["handle"], 16) : 0;
                var owner = o["owner"] != null ? new ObjectId(db, Convert.ToInt64((string)o["owner"], 16)) : obj.DefaultOwner(db);
                db.AddObject(obj, owner, handle);
                if (owner.Target is SymbolTable table && obj is SymbolTableRecord)
                    table.Records.Add(obj.ObjectId);
                if (o["extensionDictionary"] != null)
                    obj.ExtensionDictionary = new ObjectId(db, Convert.ToInt64((string)o["extensionDictionary"], 16));
                loaded.Add((obj, o));
            }
            foreach (var (obj, data) in loaded)
            {
                obj.ReadData(data);
                obj.XData = ResultBuffer.FromJson(data["xdata"] as JsonArray);
                obj.IsNewObject = false;
                obj.IsWriteEnabled = false;
            }
            if (root["namedObjects"] is JsonObject named)
                db.NamedObjectsDictionaryId.Target.ReadData(named);
        }

        public static void Write(Database db, string fileName)
        {
            var root = new JsonObject();
            if (db.Insunits != UnitsValue.Meters)
                root["insunits"] = db.Insunits.ToString();
            var layers = new JsonArray();
            foreach (ObjectId id in (LayerTable)db.LayerTableId.Target)
            {
                var l = new JsonObject();
                id.Target.WriteData(l);
                layers.Add(l);
            }
            root["layers"] = layers;
            var objects = new JsonArray();
            foreach (var obj in db.AllObjects.Where(o => !o.IsErased && !builtIn.Contains(o.Handle.Value) && o is not LayerTableRecord).OrderBy(o => o.Handle.Value))
                objects.Add(Describe(obj));
            root["objects"] = objects;
            var namedObjects = new JsonObject();
            db.NamedObjectsDictionaryId.Target.WriteData(namedObjects);
            root["namedObjects"] = namedObjects;
            File.WriteAllText(fileName, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }

        /// <summary>An object in its drawing-file form: type, handle, owner and its own data.</summary>
        public static JsonObject Describe(DBObject obj)
        {
            var type = obj.GetType();
            var o = new JsonObject { ["type"] = FindType(type.Name) == type ? type.Name : type.FullName, ["handle"] = obj.Handle.ToString() };
            if (!obj.OwnerId.IsNull && obj.OwnerId != obj.DefaultOwner(obj.Database))
                o["owner"] = obj.OwnerId.Handle.ToString();
            if (!obj.ExtensionDictionary.IsNull)
                o["extensionDictionary"] = obj.ExtensionDictionary.Handle.ToString();
            obj.WriteData(o);
            if (obj.XData != null)
                o["xdata"] = obj.XData.ToJson();
            return o;
        }
    }
}
