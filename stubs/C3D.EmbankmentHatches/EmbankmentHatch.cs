// Stand-in for C3D.EmbankmentHatches.EmbankmentHatch: the slope hatch between an upper and a lower curve,
// drawn as a block of hatch lines (from the upper curve towards the lower one, every metre, long and short
// in turn) inserted once; the insert keeps its curves in its extension dictionary "EmbankmentHatches"
// (UpperLine, LowerLine) and is linked to them, so that it is drawn again when they change.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.DatabaseServices;

namespace C3D.EmbankmentHatches
{
    public partial class EmbankmentHatch
    {
        public const string ExtensionName = "EmbankmentHatches";
        private const double Spacing = 1.0;
        private readonly EditHatchDialogModel model;
        private readonly EmbankmentHatchesLinkManager linkManager;

        public EmbankmentHatch(EditHatchDialogModel model, EmbankmentHatchesLinkManager linkManager)
        {
            this.model = model;
            this.linkManager = linkManager;
        }

        /// <summary>Draws the hatch as a new block insert and links it to its curves; returns the insert.</summary>
        public ObjectId Draw()
        {
            var db = model.Document.Database;
            ObjectId referenceId;
            using (var ta = db.TransactionManager.StartTransaction())
            {
                var blocks = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForWrite);
                int n = 1;
                while (blocks.Has("Boeschung" + n)) n++;
                var block = new BlockTableRecord { Name = "Boeschung" + n };
                var blockId = blocks.Add(block);
                ta.AddNewlyCreatedDBObject(block, true);
                var space = (BlockTableRecord)ta.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                var reference = new BlockReference(Point3d.Origin, blockId) { LayerId = model.HatchLayer, Color = model.HatchColor };
                referenceId = space.AppendEntity(reference);
                ta.AddNewlyCreatedDBObject(reference, true);
                using (var dictionary = ExtensionDictionary.Get(referenceId, ExtensionName, OpenMode.ForWrite))
                {
                    dictionary.SetObjectId("UpperLine", false, model.Boundary.UpperCurves.Select(c => c.OId).ToArray());
                    dictionary.SetObjectId("LowerLine", false, model.Boundary.LowerCurves.Select(c => c.OId).ToArray());
                    dictionary.Set("LinesOn", model.LinesOn);
                }
                FillBlock(ta, block, model.Boundary.UpperCurves.Select(c => c.OId), model.Boundary.LowerCurves.Select(c => c.OId), model.LinesOn);
                ta.Commit();
            }
            foreach (var curve in model.Boundary.UpperCurves.Concat(model.Boundary.LowerCurves))
                linkManager.Link(curve.OId, referenceId);
            return referenceId;
        }

        /// <summary>Replaces the block's lines by the hatch lines between the curves (and the curves where linesOn).</summary>
        internal static void FillBlock(Transaction ta, BlockTableRecord block, IEnumerable<ObjectId> upperIds, IEnumerable<ObjectId> lowerIds, bool linesOn)
        {
            foreach (ObjectId id in block)
                ta.GetObject(id, OpenMode.ForWrite).Erase();
            var upper = upperIds.Where(id => id.IsValid && !id.IsErased).Select(id => (Curve)ta.GetObject(id, OpenMode.ForRead)).ToList();
            var lower = lowerIds.Where(id => id.IsValid && !id.IsErased).Select(id => (Curve)ta.GetObject(id, OpenMode.ForRead)).ToList();
            if (upper.Count == 0 || lower.Count == 0) return;
            int k = 0;
            foreach (var curve in upper)
            {
                double length = curve.GetDistanceAtParameter(curve.EndParam);
                for (double d = 0; d <= length + 1e-9; d += Spacing, k++)
                {
                    var top = curve.GetPointAtDist(Math.Min(d, length));
                    var toe = lower.Select(c => c.GetClosestPointTo(top, false)).OrderBy(p => p.DistanceTo2d(top)).First();
                    var end = k % 2 == 0 ? toe : top + (toe - top) / 2;
                    var line = new Line(top, end);
                    block.AppendEntity(line);
                    ta.AddNewlyCreatedDBObject(line, true);
                }
            }
            if (linesOn)
                foreach (var curve in upper.Concat(lower))
                {
                    var copy = (Entity)curve.Clone();
                    block.AppendEntity(copy);
                    ta.AddNewlyCreatedDBObject(copy, true);
                }
        }
    }

    internal static class PointDistance
    {
        public static double DistanceTo2d(this Point3d a, Point3d b) => Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
    }
}
