// Stand-in for DictionaryPropertySetDefinitions.GetAt: the id of the property set definition of that name.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Aec.PropertyData.DatabaseServices
{
    public partial class DictionaryPropertySetDefinitions
    {
        public ObjectId GetAt(string name) => Dictionary(false)?.GetAt(name) ?? ObjectId.Null;
    }
}
