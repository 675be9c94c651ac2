// Stand-in for Autodesk.Aec.PropertyData.DatabaseServices.DictionaryPropertySetDefinitions: the
// drawing's property set definitions, a dictionary in the named objects dictionary.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Aec.PropertyData.DatabaseServices
{
    public partial class DictionaryPropertySetDefinitions
    {
        internal const string Key = "AEC_PROPERTY_SET_DEFS";
        private readonly Database database;

        public DictionaryPropertySetDefinitions(Database db) { database = db; }

        private DBDictionary Dictionary(bool create)
        {
            var named = (DBDictionary)database.NamedObjectsDictionaryId.Target;
            if (named.Contains(Key)) return (DBDictionary)named.GetAt(Key).Target;
            if (!create) return null;
            var dictionary = new DBDictionary();
            named.SetAt(Key, dictionary);
            return dictionary;
        }

        public ObjectIdCollection Records => new ObjectIdCollection(Dictionary(false)?.Select(e => e.Value) ?? Enumerable.Empty<ObjectId>());

        /// <summary>
        /// This stub ignores the transaction and opens the dictionary through the id's Target; the
        /// AEC method reads it through the given transaction.
        /// </summary>
        public bool Has(string name, Transaction ta) => Dictionary(false)?.Contains(name) ?? false;

        /// <summary>Adds the definition under the name, which becomes its name.</summary>
        public void AddNewRecord(string name, PropertySetDefinition definition)
        {
            definition.Name = name;
            Dictionary(true).SetAt(name, definition);
        }
    }
}
