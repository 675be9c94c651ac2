// Stand-in for Autodesk.Civil.ApplicationServices: the Civil document of a drawing. The class is partial:
// each area of the Civil stand-in (alignments, surfaces, ...) adds its members in a file of its own.
using Autodesk.AutoCAD.DatabaseServices;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.Civil.ApplicationServices
{
    public static class CivilApplication
    {
        public static CivilDocument ActiveDocument => CivilDocument.GetCivilDocument(AcApp.DocumentManager.MdiActiveDocument.Database);
    }

    public partial class CivilDocument
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Database, CivilDocument> documents = new System.Runtime.CompilerServices.ConditionalWeakTable<Database, CivilDocument>();

        private CivilDocument(Database db) { Database = db; }

        public Database Database { get; }

        public static CivilDocument GetCivilDocument(Database db) => documents.GetValue(db, d => new CivilDocument(d));

        /// <summary>The ids of the model-space objects of type T, in handle order.</summary>
        internal ObjectIdCollection IdsOf<T>() where T : DBObject
        {
            using var ta = Database.TransactionManager.StartOpenCloseTransaction();
            var space = (BlockTableRecord)ta.GetObject(Database.ModelSpaceId, OpenMode.ForRead);
            var ids = new ObjectIdCollection(space.Cast<ObjectId>().Where(id => ta.GetObject(id, OpenMode.ForRead) is T));
            ta.Commit();
            return ids;
        }
    }
}
