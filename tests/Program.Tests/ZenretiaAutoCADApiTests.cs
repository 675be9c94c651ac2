/*
 * Exercises the cost and key API against a web service, set up through ZenretiaKeys, and sample
 * drawings opened in the host. The cost service reports a maximum count and then one element per
 * keyed object through a progress callback. Those elements are grouped by work category and their
 * items aggregated. Other tests create single elements, read and write the keys stored on objects,
 * and check unit conversion in a millimetre drawing.
 */
using System.Collections.Concurrent;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;
using ZENRETIA.ForAutoCAD.AutoCADApi;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using ZENRETIA.ForAutoCAD.WebApi;
using static Program.Tests.ZenretiaKeys;

namespace Program.Tests
{
    public class ZenretiaAutoCADApiTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own service.
        /// </summary>
        private readonly ZENRETIAService service = ZenretiaKeys.Service();

        /// <summary>The sample drawing open in the host: kerbs 100, 101 (and 104 without key), asphalt 102 (and 105 without key), manhole 103.</summary>
        private static Document Open() => HostRunner.Run(HostRunner.SamplePath("zenretia-keys.dwg"), "QUIT").Document;

        /// <summary>
        /// The TryGetObjectId result is ignored, so an unknown handle yields the default ObjectId.
        /// </summary>
        private static ObjectId Id(Document doc, long handle) { doc.Database.TryGetObjectId(new Handle(handle), out var id); return id; }

        private async Task<List<BIMElement>> Costs(Document doc)
        {
            // A concurrent bag collects elements that the callback may add from several threads.
            // Its order is undefined, hence the sort by handle.
            var elements = new ConcurrentBag<BIMElement>();
            int maximum = 0;
            await new CostsService(service).GetCostsAsync(doc.Database, new ProgressCollection<BIMElement>(m => maximum = m, elements.Add));
            // Four is the number of keyed objects; 104 and 105 carry no key and are not counted.
            Assert.Equal(4, maximum);
            return elements.OrderBy(e => e.ObjectId.Handle.Value).ToList();
        }

        [Fact]
        public async Task CostsGiveOneElementPerKeyedObjectWithItsQuantityAndPricedWorkItems()
        {
            var elements = await Costs(Open());

            Assert.Equal(new long[] { 0x100, 0x101, 0x102, 0x103 }, elements.Select(e => e.ObjectId.Handle.Value));
            var kerb = elements[0];
            Assert.Equal(("Bordstein Hochbord", "AcDbLine", Hochbord), (kerb.Name, kerb.DinspecType, kerb.BIMKey));
            Assert.Equal(new Quantity(12.5m, "m"), kerb.Quantity);
            // Items in the element's unit take its quantity; the one per piece keeps the catalogue's.
            Assert.Equal(new[] { new Quantity(12.5m, "m"), new Quantity(12.5m, "m"), new Quantity(1, "St") }, kerb.WorkItems.Select(i => i.Quantity));
            // 12.5 × 34.5 = 431.25 plus 12.5 × 6.5 = 81.25 plus 25 gives 537.5.
            Assert.Equal(12.5m * 34.5m + 12.5m * 6.5m + 25m, kerb.ElementPrice.Sum);
            Assert.Equal(new Quantity(40, "m2"), elements[2].Quantity);
            // 40 × 13.3 = 532.
            Assert.Equal(40 * 13.3m, elements[2].ElementPrice.Sum);
            Assert.Equal(new Quantity(1, "St"), elements[3].Quantity);
            Assert.Equal(1880m, elements[3].ElementPrice.Sum);

            var groups = CostsService.GroupByStlb(elements).ToDictionary(g => g.WorkCategory);
            Assert.Equal(new[] { "002", "009", "080" }, groups.Keys.Order());
            Assert.Equal(5, groups["080"].WorkItems.Count());
            // The same item of both kerbs is one item with their summed length.
            var aggregated = groups["080"].WorkItemsAggregated.ToDictionary(i => i.ShortDescription);
            // 12.5 from kerb 100 plus 10 from kerb 101 gives 22.5.
            Assert.Equal(new Quantity(22.5m, "m"), aggregated["Hochbord setzen"].Quantity);
            // One piece from each of the two kerbs.
            Assert.Equal(new Quantity(2, "St"), aggregated["Baustelleneinrichtung anteilig"].Quantity);
            Assert.Equal(new Quantity(40, "m2"), aggregated["Asphaltdeckschicht einbauen"].Quantity);
        }

        [Fact]
        public async Task ACorridorHasASubElementPerPointAndShapeCodeWithItsOwnKey()
        {
            var doc = HostRunner.Run(HostRunner.SamplePath("gaeb.dwg"), "QUIT").Document;
            // The key string is the element's own key followed by `&Code:key` for a shape or point
            // code; here only Crown gets one.
            XDataHelper.SetBIMKeys(Id(doc, 0x114), new BIMKeyDictionary(Asphalt + "&Crown:" + Hochbord));

            var corridor = await BIMElement.CreateAsync(Id(doc, 0x114), service);

            Assert.Equal(("Strasse 1", Asphalt), (corridor.Name, corridor.BIMKey));
            // Sub-elements come in name order.
            Assert.Equal(new[] { "Crown", "ETW", "ETW_Sub", "Pave" }, corridor.SubElements.Select(s => s.Name));
            var crown = corridor.SubElements.First();
            Assert.Equal((Hochbord, "Hochbord aus Beton"), (crown.BIMKey, crown.Information.Description));
            Assert.All(corridor.SubElements.Skip(1), s => Assert.False(s.HasBimKey));
        }

        [Fact]
        public async Task AMillimetreDrawingIsMeasuredInThePriceUnits()
        {
            var elements = await Costs(HostRunner.Run(HostRunner.SamplePath("zenretia-keys-mm.dwg"), "QUIT").Document);

            // 12.5 mm is 0.0125 m, and 40 mm² is 40 / 1,000,000 = 0.00004 m².
            Assert.Equal(new Quantity(0.0125m, "m"), elements[0].Quantity);
            Assert.Equal(new Quantity(0.00004m, "m2"), elements[2].Quantity);
        }

        [Theory]
        [InlineData(true, Hochbord)]
        [InlineData(false, Tiefbord)]
        public async Task UpdatingTheKeyStoresTheKeyMatchingTheObjectsFeatures(bool updateDinspecFeatures, string stored)
        {
            var doc = Open();
            var kerb = await BIMElement.CreateAsync(Id(doc, 0x101), service);

            // 101 lies on a high-kerb layer: with its features sent, the low-kerb key becomes the high-kerb one.
            await kerb.UpdateBimKeyAsync(Tiefbord, updateDinspecFeatures);

            // Without the features sent, the low-kerb key given is stored as it is.
            Assert.Equal(stored, kerb.BIMKey);
            // The key under the empty string is the object's own key, as opposed to the
            // code-specific keys.
            Assert.Equal(stored, XDataHelper.GetBIMKeys(Id(doc, 0x101))[string.Empty]);
            // Changing the key leaves the measured quantity unchanged.
            Assert.Equal(new Quantity(10, "m"), kerb.Quantity);
        }

        [Fact]
        public void KeysAreReadFromTheExtensionDictionaryBeforeTheXData()
        {
            var doc = Open();
            Assert.Equal(Hochbord, XDataHelper.GetBIMKeys(Id(doc, 0x100))[string.Empty]);

            XDataHelper.SetBIMKeys(Id(doc, 0x100), new BIMKeyDictionary(Tiefbord + "&Bankett:" + Asphalt));
            XDataHelper.SetBIMKeys(Id(doc, 0x104), new BIMKeyDictionary(Schacht));

            // The compound key reads back exactly as written, in place of the original Hochbord.
            Assert.Equal(Tiefbord + "&Bankett:" + Asphalt, XDataHelper.GetBIMKeys(Id(doc, 0x100)).ToString());
            // Object 104 had no key before and now reads back the one just set.
            Assert.Equal(Schacht, XDataHelper.GetBIMKeys(Id(doc, 0x104)).ToString());
        }
    }
}
