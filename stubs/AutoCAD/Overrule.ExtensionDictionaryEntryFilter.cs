// Stand-in for Autodesk.AutoCAD.Runtime.Overrule.SetExtensionDictionaryEntryFilter: only the objects whose
// extension dictionary has an entry of that name are overruled.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.Runtime
{
    public abstract partial class Overrule
    {
        public void SetExtensionDictionaryEntryFilter(string entryName) =>
            filters.Add(o => !o.ExtensionDictionary.IsNull && ((DBDictionary)o.ExtensionDictionary.Target).Contains(entryName));
    }
}
