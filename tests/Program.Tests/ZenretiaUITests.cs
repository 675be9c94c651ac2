/*
 * Exercises the add-in's interactive side without a window. Ribbon and prompt commands run through
 * HostRunner, and their console output is checked. The view models behind the browse, cost,
 * settings and mapping dialogs are driven directly against the sample drawing and the local BIM
 * service that each test's constructor starts. Commands that open windows only report that they
 * need WPF, so their logic is reached through the view models. Tests that save settings or mapping
 * files restore or delete them in finally blocks, since those stores outlive a single test.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using NLog;
using Xunit;
using ZENRETIA.ForAutoCAD.AutoCADApi;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings;
using ZENRETIA.ForAutoCAD.Mappings.Quantity;
using ZENRETIA.ForAutoCAD.Mappings.UI.ViewModels;
using ZENRETIA.ForAutoCAD.UI.ViewModels;
using ZENRETIA.ForAutoCAD.WebApi;

namespace Program.Tests
{
    public class ZenretiaUITests
    {
        private static readonly ILogger Logger = LogManager.CreateNullLogger();
        /// <summary>
        /// The catalogue key the sample's Hochbord kerbs carry, equal to ZenretiaKeys.Hochbord.
        /// </summary>
        private const string Hochbord = "0080.001-002-001.01";

        public ZenretiaUITests() => ZenretiaServer.Start();

        private static ZENRETIAService Service => ZENRETIAService.GetInstance(Logger, out _);

        private static Document OpenSample() => HostRunner.Run(HostRunner.SamplePath("zenretia.dwg"), "QUIT").Document;

        private static ObjectId Id(Document doc, long handle) => doc.Database.GetObjectId(false, new Handle(handle), 0);

        /// <summary>
        /// The object's one BIM key, or null when it has none; SingleOrDefault throws if it has
        /// several.
        /// </summary>
        private static string Key(Document doc, long handle) => Id(doc, handle).GetBIMKeys().Select(k => k.Value).SingleOrDefault();

        [Fact]
        public void MatchBimKeyCopiesAKeyToAnObjectOfItsTypeAndTheRibbonToggleHidesTheKeyedObjects()
        {
            // MatchBimKey takes 100 as source, copies its key to 104, refuses 105 because it is
            // not a Line, and *Cancel* ends the picking; the ribbon button is then pressed twice.
            var (output, doc) = HostRunner.Run(HostRunner.SamplePath("zenretia.dwg"),
                "MatchBimKey", "100", "104", "105", "*Cancel*",
                "RIBBON Bemusterte Elemente verbergen", "RIBBON Bemusterte Elemente verbergen", "QUIT");

            Assert.Equal(Hochbord, Key(doc, 0x104));
            Assert.Null(Key(doc, 0x105));
            Assert.Contains("must be of type Line", output);
            // The first press hides the five keyed objects, 104 included now that it has a key;
            // the second press shows all seven again.
            Assert.Contains("hidden (100 101 102 103 104)", output);
            Assert.Contains("7 shown, 0 hidden", output);
        }

        [Theory]
        [InlineData("ZENRETIA")]
        [InlineData("zenretiaSettings")]
        [InlineData("zenretiaDINBIMCloudMapping")]
        [InlineData("zenretiaQuantityMapping")]
        public void WindowCommandsStopWhereTheyNeedWpf(string command)
        {
            // Each window command reports that it needs WPF and returns.
            var (output, _) = HostRunner.Run(HostRunner.SamplePath("zenretia.dwg"), command, "QUIT");

            Assert.Contains("needs WPF", output);
        }

        [Fact]
        public void HelpListsTheAddinsCommandsAndButtons()
        {
            var (output, _) = HostRunner.Run(HostRunner.SamplePath("zenretia.dwg"), "zenretiaHelp", "QUIT");

            // Help lists the commands and the button descriptions.
            Assert.Contains("MatchBimKey", output);
            Assert.Contains("Blendet alle Elemente aus, die einen BIM-Key haben", output);
        }

        /// <summary>The catalogue page the view model chooses for a selection: the key of a keyed object, the key the
        /// service finds for a mapped type, a search for the name, or home for no selection.</summary>
        [Theory]
        [InlineData(0x100L, "?key=" + Hochbord)]
        [InlineData(0x105L, "?key=0009.001-001-001.01")]
        [InlineData(0x106L, "?q=Mauer")]
        [InlineData(0L, "/")]
        public void BrowseViewModelChoosesTheCataloguePage(long handle, string expectedEnd)
        {
            var doc = OpenSample();
            var viewModel = new BrowseViewModel(Service, Logger);
            var uri = new TaskCompletionSource<string>();
            // Completes on the first BimKeyUri change only; TrySetResult ignores any later ones.
            viewModel.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(BrowseViewModel.BimKeyUri)) uri.TrySetResult(viewModel.BimKeyUri); };

            // Handle 0 gives an empty selection, which leads to the home page.
            viewModel.SelectedEntities = BIMElement.CreateManyAsync(handle == 0 ? Array.Empty<ObjectId>() : new[] { Id(doc, handle) }, Service).Result;

            // The page is chosen asynchronously after the selection is set, so the test waits up
            // to 20 seconds for the notification.
            Assert.True(uri.Task.Wait(TimeSpan.FromSeconds(20)));
            Assert.EndsWith(expectedEnd, uri.Task.Result);
        }

        [Fact]
        public void TotalCostsSumThePricePartsAndHoursOfTheElementsAndEqualElementsAggregate()
        {
            var doc = OpenSample();
            // A ConcurrentBag lets the progress callback add elements without locking; the max
            // callback is ignored.
            var elements = new System.Collections.Concurrent.ConcurrentBag<BIMElement>();
            new CostsService(Service).GetCostsAsync(doc.Database, new ProgressCollection<BIMElement>(max => { }, elements.Add)).Wait();
            // Only 0x102 (Tiefbord) and 0x103 (asphalt) go into the totals.
            var totals = new TotalCostViewModel(elements.Where(e => e.ObjectId == Id(doc, 0x102) || e.ObjectId == Id(doc, 0x103)));

            // Tiefbord 20 m (setzen + Aushub) and asphalt 400 m2.
            Assert.Equal(20 * (10.00m + 4.00m) + 400 * 2.10m, totals.Wages);
            Assert.Equal(20 * 12.00m + 400 * 9.40m, totals.Materials);
            Assert.Equal(20 * (2.50m + 2.50m) + 400 * 1.80m, totals.Equipments);
            Assert.Equal(0m, totals.Others);
            Assert.Equal(totals.Wages + totals.Materials + totals.Equipments, totals.Sum);
            Assert.Equal(20 * (0.2m + 0.1m) + 400 * 0.05m, totals.Time);
            // Aggregating all the elements gives three groups; the only two-element group sums to
            // 80, the Hochbord length billed in the GAEB test.
            var aggregated = BIMElementAggregator.Aggregate(elements).ToList();
            Assert.Equal(3, aggregated.Count);
            Assert.Equal(80m, aggregated.Single(a => a.Elements.Count() == 2).Quantity.Value);
        }

        [Fact]
        public void SettingsAreSavedWithTheServiceTypeAndTheProtectedPassword()
        {
            var settings = ZENRETIA.ForAutoCAD.WebApi.Properties.Settings.Default;
            try
            {
                // Save stores the service type, user and password in the WebApi settings; Reload
                // drops the in-memory values so the new view model reads what was stored.
                new SettingsViewModel { ServiceType = ZENRETIAServiceType.Server, Username = "planer", Password = "geheim" }.Save();
                // Reload also drops the service address, which the next test's constructor sets
                // again.
                settings.Reload();

                var reloaded = new SettingsViewModel();
                Assert.Equal(ZENRETIAServiceType.Server, reloaded.ServiceType);
                Assert.False(reloaded.IsLocalService);
                Assert.Equal("geheim", reloaded.Password);
                // The stored password differs from the plain text, yet the view model gives back
                // the plain text.
                Assert.NotEqual("geheim", settings.Password);
            }
            finally
            {
                // Restores the online service with empty credentials so later tests do not run as
                // this user.
                new SettingsViewModel { ServiceType = ZENRETIAServiceType.Online, Username = "", Password = "" }.Save();
            }
        }

        [Fact]
        public void QuantityMappingAddedInTheDialogModelIsSavedAndReadBack()
        {
            try
            {
                // Starts from the mappings read from file, so the list already holds the Line
                // mapping checked after the round trip.
                var viewModel = new QuantityMappingDialogViewModel(QuantityMappingFile.Read().TypeMappings);
                viewModel.SelectedTypeToAdd = typeof(Region);
                viewModel.AddSelectedTypeCommand.Execute(null);
                // The added type is appended last; its area is read from Region's Area property.
                viewModel.MappedTypes.Last().AreaProperty = "Area";

                // What the dialog's converter gives back on OK.
                new QuantityMappingFile(viewModel.MappedTypes.Select(t => t.ToTypeMapping())).Save();

                var read = QuantityMappingFile.Read();
                Assert.Equal("Area", read.TypeMappings.Single(m => m.MappedTypeName == typeof(Region).FullName).AreaProperty);
                Assert.Contains(read.TypeMappings, m => m.MappedTypeName == typeof(Line).FullName);
            }
            finally
            {
                // Deleting the user file keeps the Region mapping from reaching other tests.
                QuantityMappingFile.UserMappingFile.Delete();
            }
        }

        [Fact]
        public void DinspecPropertyMappedInTheDialogModelIsSavedAndReadBack()
        {
            var settings = ZENRETIA.ForAutoCAD.Mappings.DinSpec.Properties.Settings.Default;
            var userFile = settings.UserMappingFilePath;
            // Saving goes to a fresh temp file, so the real user mapping file is left alone; the
            // old path is put back in finally.
            settings.UserMappingFilePath = Path.Combine(Path.GetTempPath(), "acadhost-tests", Guid.NewGuid().ToString("N") + ".user.xml");
            try
            {
                var viewModel = new DinspecMappingDialogViewModel(DinspecMappingFile.Read(false).TypeMappings);
                viewModel.AddTypeMapping(new MapByType { MappedTypeName = typeof(Arc).FullName, DinspecKey = Guid.NewGuid() });
                // The added mapping is the selected one; AllProperties lists Arc's members, and
                // Length is given a feature key, a numeric type and the unit m.
                var length = ((MapByTypeViewModel)viewModel.SelectedMapping).AllProperties.Single(p => p.MappedMemberName == nameof(Arc.Length));
                var feature = Guid.NewGuid();
                length.DinspecKey = feature;
                length.Type = FeatureType.Numeric;
                length.ExpectedUnit = "m";

                new DinspecMappingFile(viewModel.GetTypeMappings()).Save();

                // Only Length was given a key, so it is the single mapped property read back, and
                // the Line mapping can still be read.
                var read = (MapByType)DinspecMappingFile.Read().GetMappingFor(typeof(Arc));
                var mapped = read.MappedProperties.Single();
                Assert.Equal((nameof(Arc.Length), feature, "m"), (mapped.MappedMemberName, mapped.DinspecKey.Value, mapped.ExpectedUnit));
                Assert.NotNull(DinspecMappingFile.Read().GetMappingFor(typeof(Line)));
            }
            finally
            {
                File.Delete(settings.UserMappingFilePath);
                settings.UserMappingFilePath = userFile;
            }
        }
    }
}
