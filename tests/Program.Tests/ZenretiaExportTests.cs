/*
 * Runs the drawing's cost export end to end against a local BIM service and checks what it writes
 * by parsing it: the GAEB bill, the IFC file and the .mmc container that links them. Every test
 * instance first calls ZenretiaServer.Start. That call creates the shared server once and
 * re-points the client's address setting each time. Some tests run host commands through
 * HostRunner and read the console output. Others open the sample drawing and call the export
 * services directly. Objects in zenretia.dwg are addressed by fixed handles, so expected links and
 * mappings can name them as 0x100, 0x101 and so on.
 */
using System.IO.Compression;
using System.Xml.Linq;
using Autodesk.Aec.Ifc.Interop;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using NLog;
using Xunit;
using ZENRETIA.ForAutoCAD.AutoCADApi;
using ZENRETIA.ForAutoCAD.Export.GAEB;
using ZENRETIA.ForAutoCAD.Export.LV;
using ZENRETIA.ForAutoCAD.WebApi;
using LvExtensions = ZENRETIA.ForAutoCAD.Export.LV.Extensions;

namespace Program.Tests
{
    /// <summary>The stand-in BIM service, started once for the test run; the client is pointed at it by its setting.</summary>
    public static class ZenretiaServer
    {
        /// <summary>
        /// Shared by every test class in the run; Start creates it only while it is null, so all
        /// tests talk to one server.
        /// </summary>
        private static BimService.BimServer server;

        public static void Start()
        {
            if (server == null)
            {
                // Binding port 0 lets the operating system pick a free loopback port; the listener
                // is stopped again so BimServer can bind that same port.
                var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
                listener.Start();
                int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                server = new BimService.BimServer(port, Path.Combine(AppContext.BaseDirectory, "catalogue.xml"));
                server.Start();
            }
            // Set each time: reloading the settings drops it.
            ZENRETIA.ForAutoCAD.WebApi.Properties.Settings.Default["ServiceAddressOnline"] = server.Address + "Service/V2/BIMService.asmx";
        }
    }

    public class ZenretiaExportTests
    {
        /// <summary>
        /// The services need a logger, but nothing sent to this one is written anywhere.
        /// </summary>
        private static readonly ILogger Logger = LogManager.CreateNullLogger();
        /// <summary>
        /// Namespace of GAEB DA XML 3.2 phase 81 files; the LV export writes X81, so queries on its
        /// bill use this one.
        /// </summary>
        private static readonly XNamespace Gaeb81 = "http://www.gaeb.de/GAEB_DA_XML/DA81/3.2";

        /// <summary>
        /// xUnit builds a new instance for each test, so the server and its address setting are in
        /// place before every test body runs.
        /// </summary>
        public ZenretiaExportTests() => ZenretiaServer.Start();

        /// <summary>
        /// A new CostsService on each use, wrapping the client that GetInstance returns; the out
        /// value is discarded.
        /// </summary>
        private static CostsService Costs => new CostsService(ZENRETIAService.GetInstance(Logger, out _));

        /// <summary>The sample drawing opened in the host (its add-ins loaded).</summary>
        private static Document OpenSample(out string drawing)
        {
            drawing = HostRunner.SamplePath("zenretia.dwg");
            // Running with no command but QUIT just loads the drawing and its add-ins and hands
            // back the Document.
            return HostRunner.Run(drawing, "QUIT").Document;
        }

        /// <summary>
        /// Passing false means a handle missing from the drawing is not created.
        /// </summary>
        private static ObjectId Id(Document doc, long handle) => doc.Database.GetObjectId(false, new Handle(handle), 0);

        [Fact]
        public void ExportLVCommandWritesTheBillAndStopsAtTheIfcStepsWindowsFormsPump()
        {
            var drawing = HostRunner.SamplePath("zenretia.dwg");
            var mmc = Path.ChangeExtension(drawing, "mmc");
            // The command writes its bill here; deleting it first (a no-op if absent) means the
            // Load below can only succeed on a file this run wrote.
            var x81 = Path.Combine(Path.GetTempPath(), "Autodesk", "ACAD", "zenretia.X81");
            File.Delete(x81);

            var (output, _) = HostRunner.Run(drawing, "-zenretiaExportLV", mmc, "QUIT");

            // The run stops at the IFC step, but the steps before it have run: the bill exists
            // with its two work categories, while the container, written after the IFC file, does
            // not.
            Assert.Contains("Windows Forms", output);
            Assert.Equal(2, XDocument.Load(x81).Descendants(Gaeb81 + "BoQCtgy").Count());
            Assert.False(File.Exists(mmc));
        }

        [Theory]
        [InlineData("zenretiaExportGAEB")]
        [InlineData("zenretiaExportLV")]
        public void DialogExportsStopWhereTheyNeedWpf(string command)
        {
            // Both dialog-driven exports only report that they need WPF.
            var (output, _) = HostRunner.Run(HostRunner.SamplePath("zenretia.dwg"), command, "QUIT");

            Assert.Contains("needs WPF", output);
        }

        [Fact]
        public void ContainerLinksEachObjectsIfcGuidToTheItemsItsCostsWentTo()
        {
            var doc = OpenSample(out var drawing);
            var temp = new DirectoryInfo(Path.GetDirectoryName(drawing));
            // The steps of -zenretiaExportLV, the IFC export run as IFCExtension.Export runs it.
            var lv = new LVExportService(doc) { MmcFileInfo = new FileInfo(Path.ChangeExtension(drawing, "mmc")) };
            // Besides the bill file and a result, ExportGaeb gives object-to-item pairs; an object
            // appears once per item its costs reached, as the links for 0x100 below show.
            lv.GaebFileInfo = LvExtensions.ExportGaeb(doc, Costs, "zenretia", temp.FullName, out var gaebMappings, out var result);
            lv.GaebMappings = gaebMappings;
            Assert.True(result.ExportSuccessful, result.Exception?.ToString());
            var ifc = new IFCExtension(doc.Editor, "zenretia", temp.FullName);
            // Distinct because of those repeats; SetGUIDs returns each object's IFC GUID, which is
            // what ties an IFC element to bill items in the container.
            lv.IfcMappings = ifc.SetGUIDs(Logger, gaebMappings.Select(g => g.Key).Distinct());
            doc.Editor.Command(IFCExtension.IfcExportCmd, 1, "zenretia", ifc.IfcFileInfo.FullName, "Export");
            lv.IfcFileInfo = new FileInfo(ifc.IfcFileInfo.FullName);
            // Called only after the bill, the mappings and the IFC file are all set; it packs them
            // into the .mmc zip with the link and model descriptions.
            lv.Export();

            using var zip = ZipFile.OpenRead(lv.MmcFileInfo.FullName);
            // Ordinal order puts uppercase before lowercase, so zenretia.X81 ('X') sorts before
            // zenretia.ifc ('i').
            Assert.Equal(new[] { "Links.xml", "MultiModel.xml", "zenretia.X81", "zenretia.ifc" }, zip.Entries.Select(e => e.Name).OrderBy(n => n, StringComparer.Ordinal));
            // Each helper opens the entry afresh and disposes the stream after reading it.
            XDocument Entry(string name) { using var s = zip.GetEntry(name).Open(); return XDocument.Load(s); }
            string Text(string name) { using var r = new StreamReader(zip.GetEntry(name).Open()); return r.ReadToEnd(); }

            // Item id -> caption in the bill; GUID -> handle in the IFC file.
            var captions = Entry("zenretia.X81").Descendants(Gaeb81 + "Item").ToDictionary(i => (string)i.Attribute("ID"), i => i.Descendants(Gaeb81 + "TextOutlTxt").First().Value);
            // In each proxy line the first quoted value is taken as the GUID and the last as the
            // handle: splitting "#5=IFCBUILDINGELEMENTPROXY('g1',#2,'n',$,'100',$);" on quotes
            // gives [1] = "g1" and [^2] = "100".
            var handles = Text("zenretia.ifc").Split('\n').Where(l => l.Contains("IFCBUILDINGELEMENTPROXY")).ToDictionary(l => l.Split('\'')[1], l => l.Split('\'')[^2]);
            // Each link's children map their m attribute (M1 the bill, M2 the IFC file) to an id,
            // either an item id or a GUID; links are grouped by handle with sorted captions, and
            // an id missing from either file throws.
            var links = Entry("Links.xml").Root.Elements().Select(l => l.Elements().ToDictionary(r => (string)r.Attribute("m"), r => (string)r.Attribute("id")))
                .GroupBy(r => handles[r["M2"]], r => captions[r["M1"]]).ToDictionary(g => g.Key, g => g.OrderBy(c => c).ToArray());

            // Both Hochbord kerbs (0x100, 0x101) reach three items, the Tiefbord kerb two and the
            // asphalt one; no other object is linked.
            var hochbord = new[] { "Aushub Bordgraben", "Baustelleneinrichtung anteilig", "Hochbord setzen" };
            Assert.Equal(hochbord, links["100"]);
            Assert.Equal(hochbord, links["101"]);
            Assert.Equal(new[] { "Aushub Bordgraben", "Tiefbord setzen" }, links["102"]);
            Assert.Equal(new[] { "Asphaltdeckschicht einbauen" }, links["103"]);
            Assert.Equal(4, links.Count);
            // MultiModel.xml declares the bill as GAEB DA XML in version 3.2.
            Assert.Contains("GAEB-DA-XML", Text("MultiModel.xml"));
            Assert.Contains("formatVersion=\"3.2\"", Text("MultiModel.xml"));
        }

        [Theory]
        [InlineData(GaebDataExchangePhase.X81)]
        [InlineData(GaebDataExchangePhase.X82)]
        public void GaebExportWritesOneCategoryPerWorkCategoryAndOneItemPerAggregate(GaebDataExchangePhase phase)
        {
            var doc = OpenSample(out var drawing);
            var options = new GaebExportOptions { OutputFile = new FileInfo(Path.ChangeExtension(drawing, "X81")), Phase = phase };

            var result = new GaebExportService(Costs).Export(doc, options);

            Assert.True(result.ExportSuccessful, result.Exception?.ToString());
            // Phase values count up from X81, so X81 gives the DA81 namespace and X82 gives DA82.
            XNamespace ns = $"http://www.gaeb.de/GAEB_DA_XML/DA{(int)phase + 81}/3.2";
            var categories = XDocument.Load(result.ExportedFile.FullName).Descendants(ns + "BoQCtgy").ToList();
            Assert.Equal(2, categories.Count);
            // Keyed by caption, so a repeated caption would throw; this is what checks that each
            // aggregate is exactly one item.
            var items = categories.SelectMany(c => c.Descendants(ns + "Item")).ToDictionary(i => i.Descendants(ns + "TextOutlTxt").First().Value);
            // Categories come in document order; the first holds only the excavation item.
            Assert.Equal(new[] { "Aushub Bordgraben" }, categories[0].Descendants(ns + "Item").Select(i => i.Descendants(ns + "TextOutlTxt").First().Value));
            // Excavation of all three kerbs is one item: 50 + 30 + 20 m.
            Assert.Equal("100.000", (string)items["Aushub Bordgraben"].Element(ns + "Qty"));
            // 80 m is the two Hochbord kerbs, 50 + 30.
            Assert.Equal("80.000", (string)items["Hochbord setzen"].Element(ns + "Qty"));
            Assert.Equal("m2", (string)items["Asphaltdeckschicht einbauen"].Element(ns + "QU"));
            Assert.Equal("400.000", (string)items["Asphaltdeckschicht einbauen"].Element(ns + "Qty"));
            Assert.Equal("530", (string)items["Asphaltdeckschicht einbauen"].Element(ns + "CtlgAssign").Element(ns + "CtlgCode"));
            var hochbord = items["Hochbord setzen"];
            // X81 carries no prices. In X82, UP 34.50 is the unit price, UPComp1 and UPComp2 equal
            // the wage and material parts, and IT = 80 × 34.50 = 2760.00.
            if (phase == GaebDataExchangePhase.X81)
                Assert.Null(hochbord.Element(ns + "UP"));
            else
            {
                Assert.Equal("34.50", (string)hochbord.Element(ns + "UP"));
                Assert.Equal("12.50", (string)hochbord.Element(ns + "UPComp1"));
                Assert.Equal("18.00", (string)hochbord.Element(ns + "UPComp2"));
                Assert.Equal("2760.00", (string)hochbord.Element(ns + "IT"));
            }
            // Each item id is mapped to the objects whose costs went into it.
            var hochbordId = (string)hochbord.Attribute("ID");
            // Sorted by handle value so the comparison does not depend on the order of the
            // mappings.
            Assert.Equal(new[] { Id(doc, 0x100), Id(doc, 0x101) }, result.GaebMappings.Where(m => m.Value == hochbordId).Select(m => m.Key).OrderBy(i => i.Handle.Value));
        }

        [Fact]
        public void SetGuidsKeepsAStoredGuidAndFillsAnEmptyOne()
        {
            var doc = OpenSample(out var drawing);
            var ifc = new IFCExtension(doc.Editor, "zenretia", Path.GetDirectoryName(drawing));
            // The first call gives both objects the IFC property set that the loop then opens by
            // IfcDefinitionID.
            ifc.SetGUIDs(Logger, new[] { Id(doc, 0x100), Id(doc, 0x101) });
            const string stored = "3vB2YO$MX4xv5uCqZZG05x";
            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                // 0x100 gets a GUID already in place, 0x101 an empty value.
                foreach (var (handle, value) in new[] { (0x100L, stored), (0x101L, "") })
                {
                    var set = (PropertySet)ta.GetObject(PropertyDataServices.GetPropertySet(ta.GetObject(Id(doc, handle), OpenMode.ForRead), ifc.IfcDefinitionID), OpenMode.ForWrite);
                    set.SetAt(set.PropertyNameToId(IFCExtension.PropertyGUID), value);
                }
                // Committed so the next SetGUIDs call reads the edited values.
                ta.Commit();
            }

            var mappings = ifc.SetGUIDs(Logger, new[] { Id(doc, 0x100), Id(doc, 0x101), Id(doc, 0x102) });

            // The stored GUID is kept, the empty one is filled with the GUID OpGuidGenerator
            // derives from the object id, and 0x102 gets a 22-character GUID whose first character
            // is 0–3, different from 0x101's.
            Assert.Equal(stored, mappings[Id(doc, 0x100)]);
            Assert.Equal(OpGuidGenerator.GenerateGUID(Id(doc, 0x101)), mappings[Id(doc, 0x101)]);
            Assert.Matches("^[0-3][0-9A-Za-z_$]{21}$", mappings[Id(doc, 0x102)]);
            Assert.NotEqual(mappings[Id(doc, 0x101)], mappings[Id(doc, 0x102)]);
        }
    }
}
