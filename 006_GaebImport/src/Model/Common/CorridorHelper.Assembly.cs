using Autodesk.AutoCAD.DatabaseServices;

namespace GaebImport.Model.Common
{
    public partial class CorridorHelper
    {
        /// <summary>The name of the corridor assembly with that id.</summary>
        static string GetAssemblyNameByID(Transaction ta, ObjectId AssemblyId)
        {
            var assembly = (Autodesk.Civil.DatabaseServices.Assembly)ta.GetObject(AssemblyId, OpenMode.ForRead);
            return assembly.Name;
        }
    }
}
