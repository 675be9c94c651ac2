/*
 * Loads the BIM elements of a drawing and estimates their costs. All model-space objects that
 * carry BIM keys are gathered first, inside one transaction. The mapping files are read once and
 * shared. Each element is then built on its own thread-pool task and reported through the progress
 * collection. GroupByStlb later regroups the elements' work items by work category.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using ZENRETIA.ForAutoCAD.AutoCADApi.Properties;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec;
using ZENRETIA.ForAutoCAD.Mappings.Quantity;
using ZENRETIA.ForAutoCAD.WebApi;
using Fdata.Dbd.Classification;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZENRETIA.ForAutoCAD.AutoCADApi
{
    public class CostsService
    {
        private readonly ZENRETIAService _zenretiaService;

        public CostsService(ZENRETIAService zenretiaService)
        {
            _zenretiaService = zenretiaService;
        }

        public Task GetCostsAsync(Database db, ProgressCollection<BIMElement> progressCollection)
        {
            var dinspecMappings = DinspecMappingFile.Read();
			var quantityMappings = QuantityMappingFile.Read();

            var tasks = new List<Task>();

            // Keys are read while the transaction is open, so the later tasks only need the
            // ObjectIds and key dictionaries, not open objects.
            var objectIdBimKeyDictionary = db.Wrap(ta =>
            {
                using (var ms = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead))
                {
                    return ms.Cast<ObjectId>()
                        .Select(id => (ObjectId: id, BimKeys: XDataHelper.GetBIMKeys(id)))
                        .Where(o => o.BimKeys.Any())
                        .ToArray();
                }
            });

            // The maximum counts only keyed objects. For example, 3 keyed entities among 10 in
            // model space gives a maximum of 3.
            progressCollection.SetMaximum(objectIdBimKeyDictionary.Length);

            foreach (var (id, bimKeys) in objectIdBimKeyDictionary)
            {
                // Tasks run concurrently, so progressCollection.Add can be called from several
                // pool threads at once and in any order.
                tasks.Add(Task.Run(async () =>
                {
                    var bimElement = await BIMElement.CreateAsync(id, _zenretiaService, bimKeys, dinspecMappings, quantityMappings);
                    progressCollection.Add(bimElement);
                }));
            }

            return Task.WhenAll(tasks);
        }

        public async Task GetDrawingCostsAsync(ProgressCollection<BIMElement> progressCollection)
        {
            await GetCostsAsync(HostApplicationServices.WorkingDatabase, progressCollection);
        }

        /// <summary>
        /// Flattens every element's work items and groups them by WorkCategory. Items from
        /// different elements that share a category end up in one WorkGroup.
        /// </summary>
        public static IEnumerable<WorkGroup> GroupByStlb(IEnumerable<BIMElement> bimElements)
        {
            return bimElements.SelectMany(bimElement => bimElement.WorkItems)
                .GroupBy(workItem => workItem.WorkCategory)
                .Select(group => new WorkGroup(group.Key, group));
        }
    }
}
