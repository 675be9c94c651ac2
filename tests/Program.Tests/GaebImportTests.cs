/*
 * Drives the GAEB commands on the gaeb.dwg sample through HostRunner and checks what they leave in
 * the drawing. That means property sets named GaebProperties with the item's values, note labels
 * that list the assigned positions, construction phases in the drawing properties, and the hide
 * and show results printed on regeneration. Sets reads an object's property sets into nested
 * dictionaries. Label finds the note label whose second text component holds the object's decimal
 * handle, so each test only compares strings. Some tests save the drawing and run the host on it a
 * second time to check that the data is read back. The file reader GAEB.Read and the projects
 * built from the sets are also checked directly.
 */
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Gaeb.Toolbox;
using GaebImport.Model.Common;
using GaebImport.Model.Helpers;
using Xunit;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;

namespace Program.Tests
{
    public class GaebImportTests
    {
        private static readonly string GaebFile = Path.Combine(AppContext.BaseDirectory, "samples", "sample.x83");

        /// <summary>The answers of GAEBIMPORT: the file, then a layer for each of the six items (01.0010 ... 02.0030), Enter skipping one.</summary>
        private static string[] Import(params string[] layers) => new[] { "GAEBIMPORT", GaebFile }.Concat(layers).ToArray();

        /// <summary>
        /// One layer per item, in item order, so Import(AllItems) assigns every item.
        /// </summary>
        private static readonly string[] AllItems = { "Bord", "Kanal", "Punkte", "Pflaster", "Asphalt", "Volumen" };

        /// <summary>The property sets of the object by definition name, each with its values by property name.</summary>
        private static Dictionary<string, Dictionary<string, string>> Sets(Database db, long handle)
        {
            // Opens its own transaction, so it can be called after a host run has ended.
            using var ta = db.TransactionManager.StartTransaction();
            db.TryGetObjectId(new Handle(handle), out var id);
            var result = new Dictionary<string, Dictionary<string, string>>();
            foreach (ObjectId setId in PropertyDataServices.GetPropertySets(ta.GetObject(id, OpenMode.ForRead)))
            {
                var set = (PropertySet)ta.GetObject(setId, OpenMode.ForRead);
                var definition = (PropertySetDefinition)ta.GetObject(set.PropertySetDefinition, OpenMode.ForRead);
                // Each value is cast to string, and the keys are the property names of the set's
                // definition.
                result[definition.Name] = definition.Definitions.ToDictionary(d => d.Name, d => (string)set.GetAt(set.PropertyNameToId(d.Name)));
            }
            return result;
        }

        /// <summary>The text of the note label of the object (by its decimal handle in the second component), or null.</summary>
        private static string Label(Database db, long handle)
        {
            using var ta = db.TransactionManager.StartTransaction();
            // Goes through every note label in the drawing: component 1 ties a label to its object
            // and component 0 holds the text shown.
            foreach (ObjectId id in NoteLabel.GetAvailableLabelIds(db))
            {
                var label = (NoteLabel)ta.GetObject(id, OpenMode.ForRead);
                var components = label.GetTextComponentIds();
                // handle.ToString() is decimal, so handle 0x100 matches the text 256, as in the
                // label text Linie: 256 checked below.
                if (label.GetTextComponentOverride(components[1]) == handle.ToString())
                    return label.GetTextComponentOverride(components[0]);
            }
            return null;
        }

        [Fact]
        public void ImportAssignsTheItemToTheObjectsOfTheLayerWithALabel()
        {
            // Only the first item gets a layer, Bord, and the five Enters skip the rest.
            var (output, doc) = HostRunner.Run(HostRunner.SamplePath("gaeb.dwg"), Import("Bord", "", "", "", "", "").Append("QUIT").ToArray());

            Assert.Contains("GAEB items assigned.", output);
            // Both lines on layer Bord, 0x100 and 0x101, must each get exactly one set.
            foreach (var line in new[] { 0x100L, 0x101 })
            {
                var set = Assert.Single(Sets(doc.Database, line));
                Assert.Equal("GaebProperties", set.Key);
                Assert.Equal("01.0010", set.Value["ItemPosition"]);
                Assert.Equal("Bordstein setzen", set.Value["ItemOutLineText"]);
                Assert.Equal("Erdarbeiten und Entwässerung", set.Value["ItemCtgy"]);
                // The tuple lets one assertion compare five values, and ConstructionPhase stays
                // empty in this run.
                Assert.Equal(("I0110", "0010", "m", "Musterstraße", ""), (set.Value["ItemID"], set.Value["ItemRNoPart"], set.Value["ItemQU"], set.Value["GaebProjectName"], set.Value["ConstructionPhase"]));
                // ShapeCode appears only in the corridor set, which is checked in
                // ACorridorSetHoldsEachCorridorValueUnderItsOwnName.
                Assert.DoesNotContain("ShapeCode", set.Value.Keys);
            }
            // The label lines are separated by \P: the object type with its decimal handle, the
            // layer, the quantity with its unit, then the position.
            Assert.Equal(@"Linie: 256\PBord\P30 m\P01.0010", Label(doc.Database, 0x100));
            // The other layers' objects are left alone.
            Assert.Empty(Sets(doc.Database, 0x102));
            Assert.Null(Label(doc.Database, 0x102));
        }

        [Fact]
        public void ASecondItemOnAnObjectGetsANumberedSetAndUnassignRemovesOneItem()
        {
            var drawing = HostRunner.SamplePath("gaeb.dwg");
            var (_, doc) = HostRunner.Run(drawing, Import("Bord", "", "", "", "Bord", "").Append("SAVE").Append("QUIT").ToArray());

            var sets = Sets(doc.Database, 0x100);
            // The second set's definition name gets the suffix (1), and its property names get the
            // suffix -1.
            Assert.Equal(new[] { "GaebProperties", "GaebProperties (1)" }, sets.Keys.OrderBy(k => k));
            Assert.Equal("02.0020", sets["GaebProperties (1)"]["ItemPosition-1"]);
            // The label adds the second position after the first.
            Assert.Equal(@"Linie: 256\PBord\P30 m\P01.0010\P02.0020", Label(doc.Database, 0x100));

            // Importing the same item again fills its set again instead of adding a third, so that
            // unassigning it leaves the other item alone.
            var (output, again) = HostRunner.Run(drawing, Import("Bord", "", "", "", "", "").Concat(new[] { "GAEBUNASSIGN", GaebFile, "Bord", "", "", "", "", "", "QUIT" }).ToArray());

            // The second run imported 01.0010 again on the saved drawing and then unassigned it
            // for layer Bord. Only the set holding 02.0020 may be left.
            Assert.Contains("GAEB items removed.", output);
            var left = Assert.Single(Sets(again.Database, 0x100));
            Assert.Equal("02.0020", left.Value["ItemPosition-1"]);
            // The label is rebuilt without the removed position.
            Assert.Equal(@"Linie: 256\PBord\P30 m\P02.0020", Label(again.Database, 0x100));
        }

        [Fact]
        public void RemoveAllLeavesNoSetAndNoLabel()
        {
            // All six items are assigned first, so GAEB sets and labels exist before GAEBREMOVEALL
            // runs.
            var (_, doc) = HostRunner.Run(HostRunner.SamplePath("gaeb.dwg"), Import(AllItems).Append("GAEBREMOVEALL").Append("QUIT").ToArray());

            // No object may keep a set whose name starts with GaebProperties, so the numbered sets
            // count too.
            foreach (var handle in new long[] { 0x100, 0x101, 0x102, 0x103, 0x104, 0x108, 0x10A, 0x115 })
                Assert.DoesNotContain(Sets(doc.Database, handle).Keys, k => k.StartsWith("GaebProperties"));
            // All note labels must be gone from the drawing, not just emptied.
            Assert.Empty(NoteLabel.GetAvailableLabelIds(doc.Database));
            // The corridor solid keeps its own property set.
            Assert.Contains("CorridorSolids", Sets(doc.Database, 0x115).Keys);
        }

        [Fact]
        public void LabelsAreDeletedAndRebuiltFromTheStoredPositions()
        {
            var drawing = HostRunner.SamplePath("gaeb.dwg");
            // Only item 01.0020 gets a layer, Kanal. Its labels are then deleted and the drawing
            // is saved without them.
            var (_, doc) = HostRunner.Run(drawing, Import("", "Kanal", "", "", "", "").Concat(new[] { "GAEBDELETELABELS", "SAVE", "QUIT" }).ToArray());
            Assert.Empty(NoteLabel.GetAvailableLabelIds(doc.Database));

            // GAEBLABELS runs on the saved drawing, which has no labels, so any label now must be
            // rebuilt from the positions kept in the property sets.
            var (_, rebuilt) = HostRunner.Run(drawing, "GAEBLABELS", "QUIT");

            // Three labels come back, and two of them are checked by their decimal handles 266 and
            // 264 (0x10A and 0x108).
            Assert.Equal(3, NoteLabel.GetAvailableLabelIds(rebuilt.Database).Count);
            Assert.Equal(@"Haltung: 266\PKanal 1\P40.002 m\P01.0020", Label(rebuilt.Database, 0x10A));
            Assert.Equal(@"Schächte/Bauwerke: 264\PKanal 1\P1 m\P01.0020", Label(rebuilt.Database, 0x108));
        }

        [Fact]
        public void HideHidesTheAssignedObjectsOfThePhaseAndASecondRunShowsThemAgain()
        {
            // GAEBPHASES defines two phases, so each item that gets a layer is asked for a phase
            // next: Bord goes to Phase 1 and Asphalt to Phase 2. GAEBHIDE then runs with Phase 1
            // and again without an answer, and GAEBSHOW runs with * and again with Enter.
            var (output, _) = HostRunner.Run(HostRunner.SamplePath("gaeb.dwg"),
                new[] { "GAEBPHASES", "Phase 1;Phase 2" }.Concat(Import("Bord", "Phase 1", "", "", "", "Asphalt", "Phase 2", "")).Concat(new[] { "GAEBHIDE", "Phase 1", "GAEBHIDE", "GAEBSHOW", "*", "GAEBSHOW", "", "QUIT" }).ToArray());

            // The regen of each GAEBHIDE / GAEBSHOW (other add-ins regenerate too, e.g. when a document is activated).
            var regens = output.Split("\nCommand: ").Where(c => c.StartsWith("GAEBHIDE") || c.StartsWith("GAEBSHOW"))
                .Select(c => c.Split('\n').Last(l => l.StartsWith("Regenerating model")).TrimEnd('\r')).ToList();
            // Taking only the last regeneration line of each command's block skips any earlier
            // regen in it, so the four commands give four lines.
            Assert.Equal(4, regens.Count);
            // The lines of phase 1 and the GAEB labels are hidden, the polyline of phase 2 is not.
            Assert.Matches(@"hidden \(100 101( [0-9A-F]+){3}\)\.$", regens[0]);
            Assert.Equal("Regenerating model: 21 shown, 0 hidden.", regens[1]);
            // Showing the GAEB objects of all phases hides the others: the hatch, points, pipes, corridor, solids.
            Assert.StartsWith("Regenerating model: 6 shown, 15 hidden (103 104 ", regens[2]);
            // GAEBSHOW with * keeps 6 objects and hides 15, starting with 103 and 104. The second
            // GAEBSHOW, given only Enter, shows all 21 again.
            Assert.Equal("Regenerating model: 21 shown, 0 hidden.", regens[3]);
        }

        [Fact]
        public void PhasesAreWrittenToTheDrawingAndReadBack()
        {
            var drawing = HostRunner.SamplePath("gaeb.dwg");
            // The phases are typed with a space after the semicolon and saved, and the second
            // run's Enter keeps them.
            HostRunner.Run(drawing, "GAEBPHASES", "Phase 1; Phase 2", "SAVE", "QUIT");

            var (output, doc) = HostRunner.Run(drawing, "GAEBPHASES", "", "QUIT");

            // The listing shows the names without the space, while the stored custom property
            // keeps the text as it was typed.
            Assert.Contains("Construction phases: Phase 1, Phase 2", output);
            Assert.Equal("Phase 1; Phase 2", CustomDrawingProperties.GetCustomProperty(CustomDrawingProperties.PropertyName));
        }

        [Fact]
        public void ProjectsGroupTheObjectsByPositionAndSumTheirQuantities()
        {
            // All six items are assigned, and the projects are then built from the drawing's
            // property sets.
            HostRunner.Run(HostRunner.SamplePath("gaeb.dwg"), Import(AllItems).Append("QUIT").ToArray());

            var project = Assert.Single(GaebExtendedDataProperties.GetAllGaebProjects());
            Assert.Equal("Musterstraße", project.Name);
            // Positions are keyed by ItemPosition, one per assigned item.
            var positions = project.Positions.ToDictionary(p => p.Properties.ItemPosition);
            Assert.Equal(new[] { "01.0010", "01.0020", "01.0030", "02.0010", "02.0020", "02.0030" }, positions.Keys.OrderBy(k => k));
            // 01.0010 holds the two Bord lines. 0x100 is 30 m by its label, so the other line adds
            // 20 to make 50.
            Assert.Equal(50, positions["01.0010"].GetTotalLineLenth(), 3);
            // The pipe length 40.002 matches the quantity on the Haltung label of 0x10A.
            Assert.Equal(40.002, positions["01.0020"].GetTotalPipeLength(), 3);
            Assert.Equal(2, positions["01.0020"].GetTotalStructureDiameterOrWidth(), 3);
            Assert.Equal("Kanal 1", Assert.Single(positions["01.0020"].Networks).Name);
            // GetTotalPoints counts four points for item 01.0030.
            Assert.Equal(4, positions["01.0030"].GetTotalPoints());
            Assert.Equal(300, positions["02.0010"].GetTotalHatchArea(), 3);
            Assert.Equal(80, positions["02.0020"].GetTotalLineLenth(), 3);
            Assert.Equal(8, positions["02.0030"].GetTotalVolume(), 3);
        }

        [Fact]
        public void CorridorNeedsWpfAndItsSolidsAreReadFromTheirPropertySets()
        {
            // GAEBCORRIDOR is given handle 114 and stops at its WPF dialog, so the solids are then
            // read without it.
            var (output, _) = HostRunner.Run(HostRunner.SamplePath("gaeb.dwg"), "GAEBCORRIDOR", "114", "QUIT");
            Assert.Contains("it needs WPF", output);

            // The one corridor solid is keyed by its object id, handle 115, and its values come
            // from its CorridorSolids property set.
            var solid = Assert.Single(CivilHelper.GetCorridorSolids());
            Assert.Equal("115", solid.Key.Handle.ToString());
            Assert.Equal(("Strasse 1", "Baseline (1)", "Region (1)", "Regelquerschnitt", "113", "Pave", "Volumen"),
                (solid.Value.CorridorName, solid.Value.BaselineName, solid.Value.RegionName, solid.Value.AssemblyName, solid.Value.SubassemblyHandle, solid.Value.CodeName, solid.Value.SubassemblyName));
        }

        [Fact]
        public void ACorridorSetHoldsEachCorridorValueUnderItsOwnName()
        {
            // The host run only loads the sample as the working database, which the direct calls
            // below use.
            HostRunner.Run(HostRunner.SamplePath("gaeb.dwg"), "QUIT");
            // The view model is built from the parsed file with no layers, and the chosen item
            // gets position 02.0030 set by hand.
            var model = new GaebImport.Model.ViewModels.ImportViewModel(GAEB.Read(new FileInfo(GaebFile)), new string[0]);
            var item = model.Categories[0].Categories[1].ItemViewModels[2];
            item.Position = "02.0030";
            var db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            db.TryGetObjectId(new Handle(0x115), out var solid);

            GaebLabels.ImportLabelFromDwg();
            // The last argument true makes it the corridor set: its name ends in -Corridor, and it
            // holds the assembly, subassembly and shape code values.
            GaebExtendedDataProperties.AddPropertySetDefination(solid, new GaebProperties(item, "Strasse 1", "Regelquerschnitt", "Fahrbahn-Right", "112", "113", "Pave"), true);

            var set = Sets(db, 0x115)["GaebProperties-Corridor"];
            Assert.Equal(("Regelquerschnitt", "Fahrbahn-Right", "112", "113", "Pave", "Strasse 1"),
                (set["AssemblyName"], set["SubAssemblyName"], set["AssemblyHandle"], set["SubAssemblyHandle"], set["ShapeCode"], set["BelongsTo"]));
            Assert.Equal(("02.0030", "Betonplatte"), (set["ItemPosition"], set["ItemOutLineText"]));
            // 277 is 0x115 in decimal. The label shows the solid's volume, 7 m3, and the position.
            Assert.Equal(@"Volumen: 277\PVolumen\P7 m3\P02.0030", Label(db, 0x115));
        }

        [Fact]
        public void ToolboxReadsTheItemsWithTheirTextFallbacksAndNoBrokenFile()
        {
            var gaeb = GAEB.Read(new FileInfo(GaebFile));
            var categories = gaeb.Award.BoQ.BoQBody.GetCategories().ToList();
            // Categories and items are reached through each BoQBody, numbered by att_RNoPart.
            Assert.Equal(new[] { "01", "02" }, categories.Select(c => c.att_RNoPart));
            var items = categories[0].BoQBody.GetItems().ToList();
            Assert.Equal(new[] { "0010", "0020", "0030" }, items.Select(i => i.att_RNoPart));
            // The detail text keeps the line break between its two lines.
            Assert.Equal("Kanalrohr DN 300 aus Steinzeug verlegen,\neinschließlich Bettung.", items[1].GetDetailTxt());
            // An item with an outline text only: both texts are the outline text.
            Assert.Equal(("Vermessungspunkte abstecken", "Vermessungspunkte abstecken"), (items[2].GetOutlineTxt(), items[2].GetDetailTxt()));
            // The top-level body holds only categories, so asking it for items gives none.
            Assert.Empty(gaeb.Award.BoQ.BoQBody.GetItems());

            var broken = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".x83");
            File.WriteAllText(broken, "<GAEB><Award><BoQ>");
            // A file cut off with open elements makes Read return null instead of throwing.
            Assert.Null(GAEB.Read(new FileInfo(broken)));
        }
    }
}
