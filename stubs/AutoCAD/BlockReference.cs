// Stand-in for Autodesk.AutoCAD.DatabaseServices.BlockReference (an insert of a block definition) and
// Database.Purge (which keeps the ids that nothing references).
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class BlockReference : Entity
    {
        public BlockReference() { }
        public BlockReference(Point3d position, ObjectId blockTableRecord) { Position = position; BlockTableRecord = blockTableRecord; }
        public Point3d Position { get; set; }
        public ObjectId BlockTableRecord { get; private set; }
        public string Name => (BlockTableRecord.Target as BlockTableRecord)?.Name;

        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            Position = data["position"].ToPoint3d();
            BlockTableRecord = new ObjectId(Database, Convert.ToInt64((string)data["block"], 16));
        }

        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["position"] = Position.ToJson();
            data["block"] = BlockTableRecord.Handle.ToString();
        }
    }

    public static class DatabasePurge
    {
        /// <summary>Removes from the ids those of block definitions that a block reference still inserts.</summary>
        public static void Purge(this Database db, ObjectIdCollection ids)
        {
            var used = db.AllObjects.OfType<BlockReference>().Where(r => !r.IsErased).Select(r => r.BlockTableRecord).ToHashSet();
            ids.RemoveAll(used.Contains);
        }
    }
}
