// Stand-in for AutoCAD.Extensions.DatabaseServices.NameFromTransaction: the name of a named object (a
// layer, a style, a block) as read in the current transaction.
using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.DatabaseServices
{
    public static class NameExtensions
    {
        public static string NameFromTransaction(this DBObject obj) =>
            obj is SymbolTableRecord record ? record.Name : obj.GetType().GetProperty("Name")?.GetValue(obj) as string;
    }
}
