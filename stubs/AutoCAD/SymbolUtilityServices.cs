// Stand-in for Autodesk.AutoCAD.DatabaseServices.SymbolUtilityServices: the ids of a drawing's standard records.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public static partial class SymbolUtilityServices
    {
        public static ObjectId GetBlockModelSpaceId(Database db) => db.ModelSpaceId;
    }
}
