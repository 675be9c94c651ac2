using Autodesk.AutoCAD.DatabaseServices;

namespace OKSTRA.Model.CivilHelper
{
    public partial class EmbankmentHelper
    {
        /// <summary>
        /// An embankment is the block reference that the embankment hatch draws: it keeps its upper
        /// and lower curves in the extension dictionary named ExtensionName.
        /// </summary>
        public static bool IsEmbankment(ObjectId id, Transaction ta)
        {
            if (ta.GetObject(id, OpenMode.ForRead) is not BlockReference reference || reference.ExtensionDictionary.IsNull)
                return false;
            return ((DBDictionary)ta.GetObject(reference.ExtensionDictionary, OpenMode.ForRead)).Contains(ExtensionName);
        }
    }
}
