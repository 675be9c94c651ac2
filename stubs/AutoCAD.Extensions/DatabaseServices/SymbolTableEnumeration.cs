// Stand-in for the helper library's enumeration of a symbol table by its id (foreach over
// db.LayerTableId): the ids of the table's records, read in the current transaction.
using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.DatabaseServices
{
    public static class SymbolTableEnumeration
    {
        public static IEnumerator<ObjectId> GetEnumerator(this ObjectId tableId) =>
            ((SymbolTable)tableId.GetObject(OpenMode.ForRead)).Cast<ObjectId>().GetEnumerator();
    }
}
