/*
 * Puts a new entity into the model space of the working database, inside a transaction that the
 * caller owns and must commit.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace BusBay.Model.Common
{
    public partial class BusBayMain
    {
        /// <summary>Appends the entity to model space and adds it to the transaction.</summary>
        public void AddEntity(Entity entity, Transaction ta)
        {
            var db = HostApplicationServices.WorkingDatabase;
            var blockTable = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
            var modelSpace = (BlockTableRecord)ta.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
            modelSpace.AppendEntity(entity);
            // Registering the entity with the transaction means that aborting the transaction also
            // undoes the append.
            ta.AddNewlyCreatedDBObject(entity, true);
        }
    }
}
