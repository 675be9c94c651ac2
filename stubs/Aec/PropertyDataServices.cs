// Stand-in for Autodesk.Aec.PropertyData.DatabaseServices.PropertyDataServices: the property sets of
// an object, one per definition, kept in a dictionary of the object's extension dictionary.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.Aec.PropertyData.DatabaseServices
{
    public static partial class PropertyDataServices
    {
        private const string Key = "AEC_PROPERTY_SETS";

        private static DBDictionary Sets(DBObject obj, bool create)
        {
            if (obj.ExtensionDictionary.IsNull)
            {
                if (!create) return null;
                obj.CreateExtensionDictionary();
            }
            var extension = (DBDictionary)obj.ExtensionDictionary.Target;
            if (extension.Contains(Key)) return (DBDictionary)extension.GetAt(Key).Target;
            if (!create) return null;
            var sets = new DBDictionary();
            extension.SetAt(Key, sets);
            return sets;
        }

        /// <summary>Attaches a property set of the definition; an object holds one set per definition.</summary>
        public static void AddPropertySet(DBObject obj, ObjectId propertySetDefinitionId)
        {
            if (propertySetDefinitionId.IsNull || propertySetDefinitionId.Target is not PropertySetDefinition)
                throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.InvalidInput, "No property set definition " + propertySetDefinitionId);
            var sets = Sets(obj, true);
            var key = propertySetDefinitionId.Handle.ToString();
            if (sets.Contains(key))
                throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.DuplicateKey, "The object already has this property set.");
            sets.SetAt(key, new PropertySet { PropertySetDefinition = propertySetDefinitionId });
        }

        public static ObjectId GetPropertySet(DBObject obj, ObjectId propertySetDefinitionId)
        {
            var sets = Sets(obj, false);
            var key = propertySetDefinitionId.Handle.ToString();
            return sets != null && sets.Contains(key) ? sets.GetAt(key) : throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.KeyNotFound, "The object has no such property set.");
        }

        public static ObjectIdCollection GetPropertySets(DBObject obj) =>
            new ObjectIdCollection(Sets(obj, false)?.Select(e => e.Value) ?? Enumerable.Empty<ObjectId>());

        public static void RemovePropertySet(DBObject obj, ObjectId propertySetDefinitionId)
        {
            var sets = Sets(obj, false);
            var key = propertySetDefinitionId.Handle.ToString();
            if (sets == null || !sets.Contains(key)) return;
            sets.GetAt(key).Target.Erase();
            sets.Remove(key);
        }
    }
}
