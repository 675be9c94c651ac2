/*
 * Tests the OKSTRA plug-in: its commands start through the host, and below them a model filled by
 * hand from the sample drawing is exported through the private AddData and read back. Model builds
 * an ExportModel without its constructor, setting the state, version, key tables and collector
 * results, then checks every node; Export turns a model into read objects; ImportOfTheExport feeds
 * those into an ImportModel. Model first opens the sample, and the later steps read the document
 * that run leaves open. Further tests convert read geometry back into drawing entities, seed the
 * settings database and lay out an alignment again.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Web;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.Commands;
using OKSTRA.Model.Export;
using OKSTRA.Model.Exporter;
using OKSTRA.Model.Import;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using OKSTRA.Model.OklabiHelper;
using OKSTRA.Model.SettingsDataBase;
using Oklabi.NET.Wrapper;
using Oklabi_NET;
using Xunit;
using static Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte;
using Database = Oklabi.NET.Wrapper.Database;

namespace Program.Tests
{
    /// <summary>
    /// 003: OKSTRAEXPORT through the host; below its WPF model, the drawing data collectors, the
    /// export trees and AddData's writers into an OKSTRA file that 009 reads back.
    /// </summary>
    public class OkstraModelTests
    {
        [Fact]
        public void OkstraExportReachesItsModelAndNeedsWpf()
        {
            // Only QUIT follows the command, because it stops before asking anything.
            var (output, _) = HostRunner.Run(HostRunner.SamplePath("okstra.dwg"), "OKSTRAEXPORT", "QUIT");

            Assert.Contains("OKSTRAEXPORT failed: it needs WPF", output);
        }

        /// <summary>The state of 003's catalogue, its meanings as the settings database holds them.</summary>
        private static StateData State()
        {
            // The state is picked from the state list by name; ReadData fills its point, line,
            // hatch and text lists.
            var land = BundeslandHelper.GetAllStates().Single(s => s.Name == "Bayern 2.1");
            CSVDATA.ReadData(land);
            var state = new StateData(land.StateName, land.VersionHigh.ToString(), land.VersionLow.ToString());
            // Each catalogue row becomes a setting of its kind, keeping its meaning and label.
            state.UpdateData(land.PointsData.Select(d => new SettingData(d.Fachbedeutung, d.Bezeichnung, FachDataType.Point))
                .Concat(land.LineData.Select(d => new SettingData(d.Fachbedeutung, d.Bezeichnung, FachDataType.Line)))
                .Concat(land.HatchData.Select(d => new SettingData(d.Fachbedeutung, d.Bezeichnung, FachDataType.Hatch)))
                .Concat(land.TextData.Select(d => new SettingData(d.Fachbedeutung, d.Bezeichnung, FachDataType.Text))).ToList());
            return state;
        }

        /// <summary>The export model as its constructor fills it (the constructor itself sets the WPF cursor), with the trees all checked.</summary>
        private static ExportModel Model()
        {
            // The collectors below read the document this run leaves open.
            HostRunner.Run(HostRunner.SamplePath("okstra.dwg"), "QUIT");
            // No constructor runs, so every member the export needs is set here by hand.
            var model = (ExportModel)RuntimeHelpers.GetUninitializedObject(typeof(ExportModel));
            model.SelectedState = State();
            model.SelectedOkstraVersion = OkstraVersion.Parse("2.021");
            model.PointSymbol = new OkstraSymbol(1, 1, 1, 1);
            model._progressMeter = new ProgressMeter();
            Dictionary<string, string> Table(string name) => Schluesseltabelle.GetTable(name, model.SelectedOkstraVersion);
            // Each table becomes sorted "Langtext;Kennung" entries, the form a selected type
            // takes, as in "LS I;21".
            IEnumerable<string> Entries(Dictionary<string, string> table) => table.Select(t => t.Value + ";" + t.Key).ToList().OrderBy(t => t);
            model.OkstraDGMTypesCollection = Entries(model.OkstraDGMTypes = Table("Art_DGM"));
            model.OkstraAlignmentTypesCollection = Entries(model.OkstraAlignmentTypes = Table("Art_Achse"));
            model.OkstraProfileTypesCollection = Entries(model.OkstraProfileTypes = Table("Art_Gradiente"));
            model.OkstraNetzCollection = Entries(model.OkstraNetzTypes = Table("Netzfunktion_Achse"));
            model.StreetCatgryCollection = Entries(model.OkstraStreetCatgry = Table("Strassenkategorie_RAS_N_RIN"));
            model.CrossSectionTypsCollection = Entries(model.CrossSectionTyps = Table("Art_Profillinie"));
            model.SpurTypsCollection = Entries(model.SpurTyps = Table("Art_verallg_Spur"));
            model.OkstraEmbankmentTypesCollection = Entries(model.OkstraEmbankmentTypes = Table("Art_Boeschung"));
            // The collectors read the sample drawing, filtered by the state's meanings for points,
            // lines, hatches and texts.
            model.PointsToExport = PointsHelper.GetPointIds(model.SelectedState);
            model.LinesToExport = LinesHelper.GetLinesIds(model.SelectedState);
            model.HatchesToExport = HatchesHelper.GetHatchIds(model.SelectedState);
            model.TextsToExport = TextHelper.GetTextIds(model.SelectedState);
            model.DGMToExport = DGMHelper.GetDGMS(CivilApplication.ActiveDocument);
            model.AlignmentToExport = AlignmentHelper.GetAlignments(CivilApplication.ActiveDocument);
            model.CorridorToExport = CorridorHelper.GetCorridors();
            model.SEToExport = SuperelevationHelper.GetSuperElevationData(CivilApplication.ActiveDocument);
            model.EmbankmentToExport = EmbankmentHelper.GetEmbankments();
            // Every node is checked, so the export takes everything unless a test unchecks some
            // nodes.
            OkstraCommands.CheckAll(model);
            return model;
        }

        /// <summary>CreateFile's AddData and write (its constructor sets the WPF cursor), read back with 009.</summary>
        private static HashSet<OkstraObject> Export(ExportModel model)
        {
            // The FBL version comes from the state's text versions, converted to short.
            var db = new Database(OkstraVersion.Parse("2.021"), FblVersion.Erzeuge(Convert.ToInt16(model.SelectedState.VersionHigh), Convert.ToInt16(model.SelectedState.VersionLow), model.SelectedState.StateName));
            // AddData is private, so it is invoked by reflection on a CreateFile made without its
            // constructor; it fills db from the model.
            typeof(CreateFile).GetMethod("AddData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(RuntimeHelpers.GetUninitializedObject(typeof(CreateFile)), new object[] { db, model });
            var file = new FileInfo(Path.Combine(Path.GetTempPath(), "okstra-tests", Guid.NewGuid().ToString("N") + ".xml"));
            file.Directory.Create();
            // Here the metadata key is Erzeugungssoftware.
            new ExportService(db.Datenbestand).Write(file, new Dictionary<eMetadaten, string> { [eMetadaten.Erzeugungssoftware] = "Tests" });
            return new ImportService().Read(file, OkstraVersion.Two017, OkstraVersion.Two021);
        }

        [Fact]
        public void TheSampleExportsEveryKindWithItsGeometryAndMeaning()
        {
            var read = Export(Model());

            // Points named Gelaende… belong to the terrain model and are left out, leaving the
            // three drawn points sorted by number.
            var points = read.OfType<allgemeines_Punktobjekt>().Where(p => !p.Punktnummer.StartsWith("Gelaende")).OrderBy(p => p.Punktnummer).ToList();
            Assert.Equal(new[] { "1", "2", "3" }, points.Select(p => p.Punktnummer));
            Assert.Equal((15.0, 30.0, 99.5), (points[2].Punktgeometrie.X(), points[2].Punktgeometrie.Y(), points[2].Punktgeometrie.Z()));
            Assert.All(points, p => Assert.Equal("P999", p.fachliche_Bedeutung));
            // The point style is carried as a separate Kommunikationsobjekt.
            Assert.Contains(read.OfType<Kommunikationsobjekt>(), k => k.Beschreibung == "PointStyle" && k.Status == "Kreuz");

            var lines = read.OfType<allgemeines_Linienobjekt>().ToList();
            Assert.Equal(4, lines.Count);
            Assert.All(lines, l => Assert.Equal("L999", l.fachliche_Bedeutung));
            // The polyline: a straight from (0,0) to (10,0), then a quarter circle about (10,10) to (20,10).
            var polyline = lines.Single(l => l.Liniengeometrie.GibKomponenten().OfType<GeoKreisbogen>().Any());
            var arc = polyline.Liniengeometrie.GibKomponenten().OfType<GeoKreisbogen>().Single();
            // The end points are rounded to nine decimals because they are computed from the arc.
            Assert.Equal((10.0, 0.0), (Math.Round(arc.GibAnfangsPunkt().X(), 9), Math.Round(arc.GibAnfangsPunkt().Y(), 9)));
            Assert.Equal((20.0, 10.0), (Math.Round(arc.GibEndPunkt().X(), 9), Math.Round(arc.GibEndPunkt().Y(), 9)));
            Assert.Equal(10, arc.GibZentrum().X(), 6);
            Assert.Equal(10, arc.GibZentrum().Y(), 6);

            var hatch = Assert.Single(read.OfType<allgemeines_Flaechenobjekt>());
            Assert.Equal("F999", hatch.fachliche_Bedeutung);
            // The hatch pattern name is also carried as a Kommunikationsobjekt.
            Assert.Contains(read.OfType<Kommunikationsobjekt>(), k => k.Beschreibung == "PatternName" && k.Status == "GRASS");

            var text = Assert.Single(read.OfType<Beschriftung>());
            // Decoding twice gives the plain name whether the text carries one or two levels of
            // HTML encoding.
            Assert.Equal("Hauptstraße", HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(text.Text)));
            Assert.Equal((5.0, 5.0), (text.Punktgeometrie.X(), text.Punktgeometrie.Y()));

            var dgm = Assert.Single(read.OfType<DGM>());
            Assert.Equal(("Gelaende", "1"), (dgm.Bezeichnung, dgm.Art_DGM));
            Assert.NotEmpty(read.OfType<Dreieck>());
            // The five terrain model points carry the "Gelaende-" prefix.
            Assert.Equal(5, read.OfType<allgemeines_Punktobjekt>().Count(p => p.Punktnummer.StartsWith("Gelaende-")));

            // Only one axis of type 1 is required; axes of other types may also be present.
            var achse = Assert.Single(read.OfType<Achse>(), a => a.Art_Achse == "1");
            Assert.Equal("Achse 1", achse.Bezeichnung);
            var elements = read.OfType<Achselement>().Where(e => e.gehoert_zu_Achse == achse).OrderBy(e => e.Anfangsstation_rechnerisch).ToList();
            // Straight, arc, straight, using the Achselementtyp table.
            Assert.Equal(new[] { "1", "2", "1" }, elements.Select(e => e.Elementtyp));
            // The arc turns left (counter-clockwise), which OKSTRA writes as a negative radius.
            Assert.Equal(-200, elements[1].Radius_zu_Beginn, 6);
            Assert.Equal(Math.PI / 2, elements[0].Richtung, 9);
            var gradiente = Assert.Single(read.OfType<Gradiente>());
            // The profile has three points; the one at station 100 has a rounding with vertex
            // radius 3000.
            Assert.Equal(("Gradiente 1", 3), (gradiente.Bezeichnung, gradiente.hat_Grad_Koor.Count));
            Assert.Contains(gradiente.hat_Grad_Koor, k => k.Station == 100 && k.hat_Ausrundung.Scheitelradius == 3000);
            var gelaende = Assert.Single(read.OfType<Horizontlinie>());
            Assert.Equal(("Gelaende 1", "3"), (gelaende.Bezeichnung, gelaende.Art_Horizontlinie));
            Assert.Contains(read.OfType<V_Koor>(), v => v.Station == 0 && v.Geschwindigkeit == 80);

            Assert.Contains(read.OfType<Querprofil>(), q => q.Station == 50);
            Assert.Contains(read.OfType<Profillinie>(), p => p.Bezeichnung == "Belag" && p.hat_QP_Punkt.Any(q => q.Abstand_zur_Achse == 3.5));
            Assert.Contains(read.OfType<QN_Punkt>(), q => q.Station == 100 && q.Querneigung == 4);
            Assert.NotEmpty(read.OfType<Deckenbuch>());

            var boeschung = Assert.Single(read.OfType<Boeschung>());
            // The slope has one upper edge and one lower edge.
            Assert.Equal((1, 1), (boeschung.hat_Oberkante.Count, boeschung.hat_Unterkante.Count));
        }

        [Fact]
        public void AnMTextIsExportedWithTheWidthAndHeightOfItsBox()
        {
            // The run only opens the sample; the test then adds an MText and commits it so the
            // collector sees it.
            HostRunner.Run(HostRunner.SamplePath("okstra.dwg"), "QUIT");
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            using (var ta = db.TransactionManager.StartTransaction())
            {
                var space = (BlockTableRecord)ta.GetObject(db.ModelSpaceId, OpenMode.ForWrite);
                // \P starts a new paragraph, so the text has two lines.
                var mtext = new MText { Contents = @"Brücke\PBW 3", Width = 40, TextHeight = 3 };
                space.AppendEntity(mtext);
                ta.AddNewlyCreatedDBObject(mtext, true);
                ta.Commit();
            }

            // The new MText is the only text with a positive box width, so Single with that
            // condition picks it.
            var box = Assert.Single(TextHelper.GetTextIds(State()), t => t.WidthTextBox > 0);

            // Two lines of height 3 with the line spacing between them.
            Assert.Equal((40.0, 8.0), (box.WidthTextBox, box.HeightTextBox));
        }

        [Fact]
        public void AnUncheckedNodeIsLeftOut()
        {
            var model = Model();
            model.LinesObjects.Single(n => n.Name == "Fahrbahnrand").IsChecked = false;
            model.PointsObjects.Single(n => n.Name == "BAUM").IsChecked = false;

            var read = Export(model);

            // Four lines drop to two, so the Fahrbahnrand node held two of them.
            Assert.Equal(2, read.OfType<allgemeines_Linienobjekt>().Count());
            // Point 3 was under the BAUM node.
            Assert.DoesNotContain(read.OfType<allgemeines_Punktobjekt>(), p => p.Punktnummer == "3");
        }

        [Fact]
        public void KeyTableTypesAreFoundByKennung()
        {
            var model = Model();
            // The entry has the "Langtext;Kennung" form built in Model; the export writes the part
            // after the semicolon.
            model.AlignmentObjects.Single().ChildObjects.Single().SelectedOkstraType2 = "LS I;21";

            var read = Export(model);

            Assert.Equal("21", read.OfType<Achse>().Single(a => a.Bezeichnung == "Achse 1" && a.Art_Achse == "1").Strassenkategorie);
        }

        [Theory]
        [InlineData("OKSTRAIMPORT")]
        [InlineData("OKSTRASETTINGS")]
        [InlineData("OKSTRAMAPPING")]
        public void TheImportAndSettingsStartsReachTheirModelsAndNeedWpf(string command)
        {
            var (output, _) = HostRunner.Run(HostRunner.SamplePath("okstra.dwg"), command, "", "", "QUIT");

            Assert.Contains(command + " failed: it needs WPF", output);
        }

        /// <summary>The import model's lists after the read of the export of the sample (its constructor opens the settings database with WPF messages).</summary>
        private static ImportModel ImportOfTheExport()
        {
            var read = Export(Model());
            var model = (ImportModel)RuntimeHelpers.GetUninitializedObject(typeof(ImportModel));
            // No constructor ran and nothing else is set, so the lists read in the tests follow
            // from AllOkstraObjects alone.
            model.AllOkstraObjects = read;
            return model;
        }

        [Fact]
        public void TheExportedFileIsReadBackIntoTheImportListsByKind()
        {
            var model = ImportOfTheExport();

            // Eight points: the three drawn ones and the five terrain model points.
            Assert.Equal(8, model.AllPointObjects.Count);
            Assert.Equal(4, model.AllLineObjects.Count);
            Assert.Single(model.AllHatcheObjects);
            Assert.Single(model.AllTextObjects);
            Assert.Equal("Gelaende", Assert.Single(model.AllSurfaceObjects).Bezeichnung);
            Assert.NotEmpty(model.AllSurfaceObjects[0].hat_Dreiecke);
            Assert.Single(model.AllEmbankmentObjects);
            // The alignment with what points to it in the file: its elements, profiles, speeds, cross-sections and superelevation.
            var achse = Assert.Single(model.AllAlignmentObjects);
            Assert.Equal("Achse 1", achse.Bezeichnung);
            Assert.Equal(new[] { "1", "2", "1" }, achse.hat_Achselement.OrderBy(e => e.Anfangsstation_rechnerisch).Select(e => e.Elementtyp));
            Assert.Equal(("Gradiente 1", "Gelaende 1"), (Assert.Single(achse.hat_Gradiente).Bezeichnung, Assert.Single(achse.hat_Horizontlinie).Bezeichnung));
            Assert.Contains(Assert.Single(achse.hat_Geschwindigkeitsband).hat_V_Koor, v => v.Station == 0 && v.Geschwindigkeit == 80);
            // The same axis is listed both with a corridor and with superelevation.
            Assert.Same(achse, Assert.Single(model.AllAlignmentWithCorridor));
            Assert.Contains(achse.hat_Querprofil, q => q.Station == 50 && q.hat_Profillinie.Any(p => p.Bezeichnung == "Belag"));
            Assert.Same(achse, Assert.Single(model.AllAlignmentWithSE));
            // A lane's hat_Querneigungsband may be null, hence ?. and the comparison with true.
            Assert.Contains(achse.hat_Deckenbuch.hat_verallg_Spur, s => s.hat_Querneigungsband?.hat_QN_Punkt.Any(q => q.Station == 100 && q.Querneigung == 4) == true);
        }

        [Fact]
        public void AReadLineWithAnArcBecomesAPolylineWithTheArcOnTheMappedLayer()
        {
            var line = ImportOfTheExport().AllLineObjects.Single(l => l.Liniengeometrie.GibKomponenten().OfType<GeoKreisbogen>().Any());
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            using var ta = db.TransactionManager.StartTransaction();
            var space = (BlockTableRecord)ta.GetObject(db.ModelSpaceId, OpenMode.ForWrite);
            // The layer Gruen must exist in the sample; it is passed as the target layer.
            var layer = ((LayerTable)ta.GetObject(db.LayerTableId, OpenMode.ForRead))["Gruen"];

            // Because the line contains an arc, GetPolyline returns a Polyline.
            var polyline = Assert.IsType<Polyline>(GeometryConverter.GetPolyline(line.Liniengeometrie, layer, ta, space));

            Assert.Equal("Gruen", polyline.Layer);
            // The straight from (0,0) to (10,0) and the quarter circle on to (20,10): bulge tan(90°/4).
            Assert.Equal(new[] { (0.0, 0.0), (10.0, 0.0), (10.0, 0.0), (20.0, 10.0) }, Enumerable.Range(0, polyline.NumberOfVertices).Select(i => (Math.Round(polyline.GetPoint2dAt(i).X, 6), Math.Round(polyline.GetPoint2dAt(i).Y, 6))));
            // A bulge is the tangent of a quarter of the included angle, tan(90° / 4) = tan(π/8) ≈
            // 0.4142, stored at the vertex that starts the arc.
            Assert.Equal(Math.Tan(Math.PI / 8), polyline.GetBulgeAt(2), 6);
        }

        [Fact]
        public void AStraightLineBecomesA3dPolylineAndAnAreaClosedLoops()
        {
            var model = ImportOfTheExport();
            // The straight line is the one that starts at y = −10.
            var straight = model.AllLineObjects.Single(l => GeometryConverter.ConvertPoint(l.Liniengeometrie.GibAnfangsPunkt()).Y == -10);
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            using var ta = db.TransactionManager.StartTransaction();
            var space = (BlockTableRecord)ta.GetObject(db.ModelSpaceId, OpenMode.ForWrite);

            // Without arcs the result is a Polyline3d, whose vertices are read through the
            // transaction.
            var polyline3d = Assert.IsType<Polyline3d>(GeometryConverter.GetPolyline(straight.Liniengeometrie, db.LayerZero, ta, space));
            Assert.Equal(new[] { (0.0, -10.0), (30.0, -10.0) }, polyline3d.Cast<ObjectId>().Select(id => ((PolylineVertex3d)ta.GetObject(id, OpenMode.ForRead)).Position).Select(p => (p.X, p.Y)));

            // The hatch's area geometry has a single segment set, turned into one loop.
            var loop = GeometryConverter.GetLoop(Assert.Single(GeometryConverter.GethatchSegments(Assert.Single(model.AllHatcheObjects).Flaechengeometrie)));
            Assert.True(loop.Closed);
            Assert.Equal(50, loop.Area, 6);
        }

        [Fact]
        public void TheCatalogueSeedsTheSettingsDatabaseAndAnUpdateAddsNoRowTwice()
        {
            // The database's folder as the models set it (and keep it in the settings).
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "okstra-tests", Guid.NewGuid().ToString("N"))).FullName;
            var file = new DataBasePath(folder).DbPath;
            Assert.Equal(Path.Combine(folder, "OkstraSettings.sqlite"), file);
            // The seeder's constructor sets the WPF cursor; its New and Update steps run below it.
            void Seed(string step, SettingsContext db)
            {
                // The seeder is made without its constructor, and its private AllStates is set by
                // reflection.
                var seeder = RuntimeHelpers.GetUninitializedObject(typeof(DataBaseSeeder));
                typeof(DataBaseSeeder).GetProperty("AllStates", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(seeder, BundeslandHelper.GetAllStates());
                // NewDB takes only the context; UpdateDB takes the context and one more argument,
                // passed as null.
                var args = step == "NewDB" ? new object[] { db } : new object[] { db, null };
                typeof(DataBaseSeeder).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(seeder, args);
            }
            using (var db = new SettingsContext(file))
            {
                // EnsureCreated builds the schema before anything is seeded.
                db.Database.EnsureCreated();
                Seed("NewDB", db);
            }

            // A fresh context for each step, so the update runs against what the first step saved.
            using (var db = new SettingsContext(file))
                Seed("UpdateDB", db);

            using (var db = new SettingsContext(file))
            {
                var bayern = db.GetSortedStatesData().First(s => s.Name == "Bayern 2.1");
                var rows = db.FachData.Where(f => f.StateDataId == bayern.Id).ToList();
                // There are 17 rows for Bayern 2.1 and 17 distinct pairs of meaning and kind, so
                // the update added no duplicates.
                Assert.Equal(17, rows.Count);
                Assert.Equal(17, rows.Select(r => (r.Fachbedeutung, r.DataType)).Distinct().Count());
                Assert.Contains(rows, r => r.Fachbedeutung == "L003" && r.Description == "Böschungsoberkante" && r.DataType == FachDataType.Line);
                // Every state shipped in fbliste (017's too, in the same folder) has its catalogue.
                Assert.All(db.GetSortedStatesData(), s => Assert.NotEmpty(db.FachData.Where(f => f.StateDataId == s.Id)));
            }
        }

        [Fact]
        public void ReadAxisElementsLayOutTheAlignmentAgain()
        {
            // The elements as the import passes them: those the read alignment has.
            var elements = Assert.Single(ImportOfTheExport().AllAlignmentObjects).hat_Achselement;
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            using var ta = db.TransactionManager.StartTransaction();
            // A new, empty centerline alignment named "Achse 1 (1)", with null ids for its other
            // references.
            var id = Autodesk.Civil.DatabaseServices.Alignment.Create(CivilApplication.ActiveDocument, "Achse 1 (1)", ObjectId.Null, db.LayerZero, ObjectId.Null, ObjectId.Null, Autodesk.Civil.DatabaseServices.AlignmentType.Centerline);

            // The read elements are laid into it as entities.
            AlignmentHelper.AddAlignmentEntitiesNew(ta, id, elements);

            var alignment = (Autodesk.Civil.DatabaseServices.Alignment)ta.GetObject(id, OpenMode.ForRead);
            // The drawing's own alignment, found by name, serves as the reference.
            var original = AlignmentHelper.GetAllAlignmentNames()["Achse 1"];
            var source = (Autodesk.Civil.DatabaseServices.Alignment)ta.GetObject(original, OpenMode.ForRead);
            Assert.Equal(3, alignment.Entities.Count);
            Assert.Equal(source.Length, alignment.Length, 6);
            double e1 = 0, n1 = 0, e2 = 0, n2 = 0;
            // At each station, the points at offset 0 on both alignments are compared after
            // rounding to six decimals.
            foreach (var station in new[] { 0.0, 75, 125, 199 })
            {
                source.PointLocation(station, 0, ref e1, ref n1);
                alignment.PointLocation(station, 0, ref e2, ref n2);
                Assert.Equal((Math.Round(e1, 6), Math.Round(n1, 6)), (Math.Round(e2, 6), Math.Round(n2, 6)));
            }
        }
    }
}
