using Autodesk.AutoCAD.DatabaseServices;

namespace Intersections.Model.ExtendedData
{
    public partial class ExtensionDictionaryHelper
    {
        /// <summary>
        /// True when the object carries the extension dictionary of that name (the small-drop or the
        /// big-drop dictionary); ta is the transaction the caller has open.
        /// </summary>
        public static bool IsDropOrTriangle(ObjectId id, Transaction ta, string extensionName)
        {
            var obj = ta.GetObject(id, OpenMode.ForRead);
            if (obj.ExtensionDictionary.IsNull)
                return false;
            var dictionary = (DBDictionary)ta.GetObject(obj.ExtensionDictionary, OpenMode.ForRead);
            return dictionary.Contains(extensionName);
        }
    }
}
