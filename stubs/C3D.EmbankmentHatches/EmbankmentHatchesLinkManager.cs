// Stand-in for C3D.EmbankmentHatches.EmbankmentHatchesLinkManager: one per document; when an upper or
// lower curve of an embankment hatch changes, the hatch is drawn again between its curves.
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Runtime;
using NLog;

namespace C3D.EmbankmentHatches
{
    public partial class EmbankmentHatchesLinkManager : LinkManager
    {
        public EmbankmentHatchesLinkManager(Document document, ILogger logger) : base(document, EmbankmentHatch.ExtensionName, logger) { }

        protected override void UpdateLinkedEntities(IEnumerable<ObjectId> tos)
        {
            using var ta = Document.Database.TransactionManager.StartTransaction();
            foreach (var id in tos)
            {
                if (ta.GetObject(id, OpenMode.ForRead) is not BlockReference reference) continue;
                using var dictionary = ExtensionDictionary.Get(id, EmbankmentHatch.ExtensionName, OpenMode.ForRead);
                var block = (BlockTableRecord)ta.GetObject(reference.BlockTableRecord, OpenMode.ForWrite);
                EmbankmentHatch.FillBlock(ta, block, dictionary.GetMany<ObjectId>("UpperLine"), dictionary.GetMany<ObjectId>("LowerLine"), dictionary.Get<bool>("LinesOn"));
            }
            ta.Commit();
        }
    }
}
