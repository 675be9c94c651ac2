/*
 * AutoCAD commands run the OKSTRA export, import, settings and mapping from the command line
 * instead of through dialogs. Each command builds its model from the active Civil document and
 * asks for its choices, with the model's current value as the default that an empty answer keeps.
 * It then hands the model to the part that does the work. The two CheckAll overloads fill the
 * model's trees the way a dialog would, with every node checked. The export tree can only be built
 * after the state is chosen, and the import tree only after the file is read. Cancelling at any
 * prompt leaves before anything is written.
 */
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.Export;
using OKSTRA.Model.Exporter;
using OKSTRA.Model.Import;
using OKSTRA.Model.Mapper;
using OKSTRA.Model.OklabiHelper;
using OKSTRA.Model.Properties;
using OKSTRA.Model.SettingsDataBase;
using OKSTRA.Model.Utilities;
using AutoCAD.Extensions.UI.Utilities;
using Oklabi.NET.Wrapper;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace OKSTRA.Model.Commands
{
    /// <summary>
    /// The starts of the OKSTRA exchange. The choices the dialogs would offer are asked on the
    /// command line, with the models' own defaults.
    /// </summary>
    public class OkstraCommands
    {
        /// <summary>
        /// Exports the active drawing after asking for the state and the target file.
        /// </summary>
        [CommandMethod("OKSTRAEXPORT")]
        public void OkstraExport()
        {
            var ed = Application.DocumentManager.MdiActiveDocument.Editor;
            var model = new ExportModel(CivilApplication.ActiveDocument);
            // A model without states or without its embankment list could not load its settings or
            // drawing, so the command stops before any prompt.
            if (model.States == null || model.States.Count == 0 || model.EmbankmentToExport == null)
            {
                ed.WriteMessage("\nThe OKSTRA settings or the drawing could not be read.\n");
                return;
            }
            // An empty answer keeps the preselected state, and so does a name that matches no
            // state, because of the ?? fallback on the next line.
            var state = ed.GetString(new PromptStringOptions($"\nState <{model.SelectedState.Name}>: ") { AllowSpaces = true });
            if (state.Status == PromptStatus.Cancel) return;
            if (state.StringResult.Length > 0)
                model.SelectedState = model.States.FirstOrDefault(s => s.Name == state.StringResult) ?? model.SelectedState;
            // This must come after the state choice, because every node's meaning is read from the
            // selected state.
            CheckAll(model);
            var path = ed.GetString(new PromptStringOptions($"\nOKSTRA file <{model.ExportPath}>: ") { AllowSpaces = true });
            if (path.Status == PromptStatus.Cancel) return;
            if (path.StringResult.Length > 0)
                model.ExportPath = path.StringResult;
            // The instance is not kept: the export is started by creating it, and the message
            // below follows once it returns.
            new CreateFile(model);
            ed.WriteMessage($"\nOKSTRA file {model.ExportPath} written.\n");
        }

        /// <summary>
        /// The export trees as the export dialog shows them, every node checked: one node per point
        /// code, per layer of lines, hatches and texts, per surface, per alignment (under its type,
        /// with its profiles), per corridor (with its baselines and their link codes), per
        /// superelevation (with its lanes) and per embankment; each with the first OKSTRA type of
        /// its list (an alignment the type of its kind) and the state's meaning for its name.
        /// </summary>
        public static void CheckAll(ExportModel model)
        {
            var state = model.SelectedState;
            // Names pass through Distinct, so two objects with the same code or layer give one
            // node. For example, three points coded "A" give a single node "A". The optional set
            // callback then fills the node's types.
            List<ExportableObject> Nodes(IEnumerable<string> names, Action<ExportableObject> set = null) =>
                names.Distinct().Select(name => { var node = new ExportableObject(name) { IsChecked = true }; set?.Invoke(node); return node; }).ToList();

            // Points, lines, hatches and texts are keyed by code or layer name and take their
            // meaning from the state's data of the same kind.
            model.PointsObjects = Nodes(model.PointsToExport.Select(p => p.CodeName), n => n.UpdateData(state.PointData, n.Name));
            model.LinesObjects = Nodes(model.LinesToExport.Select(l => l.LayerName), n => n.UpdateData(state.LineData, n.Name));
            model.HatchesObjects = Nodes(model.HatchesToExport.Select(h => h.LayerName), n => n.UpdateData(state.HatchData, n.Name));
            model.TextsObjects = Nodes(model.TextsToExport.Select(t => t.LayerName), n => n.UpdateData(state.TextData, n.Name));
            // A surface gets the first DGM type and two meanings, one from the state's point data
            // and one from its line data.
            model.DGMObjects = Nodes(model.DGMToExport.Select(d => d.Name), n =>
            {
                n.SelectedOkstraType = model.OkstraDGMTypesCollection.First();
                n.SelectedFachbedeutung = state.GetFachbedeutungByComparer(n.Name, FachDataType.Point);
                n.SelectedFachbedeutung1 = state.GetFachbedeutungByComparer(n.Name, FachDataType.Line);
            });
            // Entries are built as "value;key" and sorted, so First below is the alphabetically
            // first ground-line type; only existing-ground profiles use it.
            var groundTypes = Oklabi.NET.Wrapper.Schluesseltabelle.GetTable("Art_Horizontlinie", model.SelectedOkstraVersion).Select(t => t.Value + ";" + t.Key).OrderBy(t => t);
            // The top nodes are alignment type descriptions, and Distinct merges alignments of one
            // type into a single group. Each group's children are the alignments whose description
            // equals the group's name.
            model.AlignmentObjects = Nodes(model.AlignmentToExport.Select(a => ((AlignmentTypeMapper)(int)a.C3DType).GetDescription()), group =>
                group.ChildObjects = Nodes(model.AlignmentToExport.Where(a => ((AlignmentTypeMapper)(int)a.C3DType).GetDescription() == group.Name).Select(a => a.Name), n =>
                {
                    var alignment = model.AlignmentToExport.First(a => a.Name == n.Name);
                    // Alignment types end in ";number". The one whose last segment equals the
                    // numeric C3DType is picked, so type 2 matches an entry ending ";2". When none
                    // matches, the first type is used.
                    n.SelectedOkstraType = model.OkstraAlignmentTypesCollection.FirstOrDefault(t => t.Split(';').Last() == ((int)alignment.C3DType).ToString()) ?? model.OkstraAlignmentTypesCollection.First();
                    n.SelectedOkstraType1 = model.OkstraNetzCollection.First();
                    n.SelectedOkstraType2 = model.StreetCatgryCollection.First();
                    // An EG profile gets the first ground-line type from groundTypes, and any
                    // other profile gets the first profile type.
                    n.ChildObjects = Nodes(alignment.Profiles.Select(p => p.Name), p => p.SelectedOkstraType =
                        alignment.Profiles.First(x => x.Name == p.Name).ProfileType == ProfileType.EG ? groundTypes.First() : model.OkstraProfileTypesCollection.First());
                }));
            model.CorridorObjects = Nodes(model.CorridorToExport.Select(c => c.Name), n =>
            {
                var corridor = model.CorridorToExport.First(c => c.Name == n.Name);
                // Every baseline of a corridor gets all of the corridor's code names as children,
                // each with the first cross-section type.
                n.ChildObjects = Nodes(corridor.Baselines.Select(b => b.BaseLineName), b =>
                    b.ChildObjects = Nodes(corridor.CodeNames, code => code.SelectedOkstraType = model.CrossSectionTypsCollection.First()));
            });
            // Lane nodes carry their alignment's name as SelectedOkstraType, along with the first
            // lane type.
            model.SEObjects = Nodes(model.SEToExport.Select(s => s.AlignmentName), n =>
                n.ChildObjects = Nodes(model.SEToExport.First(s => s.AlignmentName == n.Name).OffsetAlignmentData.Select(o => o.SpurName), lane =>
                {
                    lane.SelectedOkstraType = n.Name;
                    lane.SelectedOkstraType1 = model.SpurTypsCollection.First();
                }));
            model.EmbankmentObjects = Nodes(model.EmbankmentToExport.Select(e => e.Name), n => n.SelectedOkstraType = model.OkstraEmbankmentTypesCollection.First());
        }

        /// <summary>
        /// Reads an OKSTRA file into Civil objects after asking for the file and the state.
        /// </summary>
        [CommandMethod("OKSTRAIMPORT")]
        public void OkstraImport()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;
            // The file the export writes by default.
            string folder = Path.GetDirectoryName(doc.Name);
            // The default file sits in the drawing's folder, or in Documents when the name has no
            // folder. For example, plan.dwg gives plan_okstra.xml.
            string defaultFile = Path.Combine(string.IsNullOrEmpty(folder) ? Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) : folder, Path.GetFileNameWithoutExtension(doc.Name) + "_okstra.xml");
            // The file is asked for before the model is built; an empty answer falls back to
            // defaultFile when reading.
            var file = ed.GetString(new PromptStringOptions($"\nOKSTRA file <{defaultFile}>: ") { AllowSpaces = true });
            if (file.Status == PromptStatus.Cancel) return;
            var model = new ImportModel(CivilApplication.ActiveDocument);
            if (model.States.Count == 0)
            {
                ed.WriteMessage("\nThe OKSTRA settings hold no state.\n");
                return;
            }
            // The default state is the one saved in Settings.SelectedDb, or the first state when
            // no state has that name.
            var defaultState = model.States.FirstOrDefault(s => s.Name == Settings.Default.SelectedDb) ?? model.States.First();
            var state = ed.GetString(new PromptStringOptions($"\nState <{defaultState.Name}>: ") { AllowSpaces = true });
            if (state.Status == PromptStatus.Cancel) return;
            // An empty or unknown answer falls back to the default state.
            model.SelectedState = model.States.FirstOrDefault(s => s.Name == state.StringResult) ?? defaultState;
            model.importService = new ImportService();
            // The finally block disposes the service even when reading or creating objects throws;
            // in that case the count message is not written.
            try
            {
                // Only files of the two listed OKSTRA versions are accepted by this call.
                model.AllOkstraObjects = model.importService.Read(new FileInfo(file.StringResult.Length > 0 ? file.StringResult : defaultFile), OkstraVersion.Two017, OkstraVersion.Two021);
                // CheckAll runs while the service is still open, because it reads the service's
                // OkVersion.
                CheckAll(model);
                new CreateCivilObjects(model);
            }
            finally
            {
                model.importService.DisposeOkstraService();
            }
            ed.WriteMessage($"\n{model.AllOkstraObjects.Count} OKSTRA objects read.\n");
        }

        /// <summary>
        /// The import trees as the import dialog shows them, every node checked, each with the
        /// styles and layer the model preselects: one node per meaning of points, lines, hatches
        /// and texts, one per tree, per surface, per embankment type, per alignment (with its
        /// profiles), per alignment with cross-sections (with their codes) and per alignment with
        /// superelevation (with its lanes).
        /// </summary>
        public static void CheckAll(ImportModel model)
        {
            // The tree-kind key table of the version just read; every tree node gets it.
            var trees = Schluesseltabelle.GetTable("Baumgattung", model.importService.OkVersion);
            // Points are grouped by meaning, and each group becomes one node built from its first
            // object. Each tree is added as a node of its own.
            model.PointsToImport = model.AllPointObjects.GroupBy(p => p.fachliche_Bedeutung).Select(g => new ImportObject(g.First(), model, Resources.point.ToImageSource()))
                .Concat(model.AllTreeObjects.Select(t => new ImportObject(t, model, trees, Resources.point.ToImageSource()))).ToList();
            model.LinesToImport = model.AllLineObjects.GroupBy(l => l.fachliche_Bedeutung).Select(g => new ImportObject(g.First(), model, Resources.LineImg.ToImageSource())).ToList();
            model.HatchesToImport = model.AllHatcheObjects.GroupBy(h => h.fachliche_Bedeutung).Select(g => new ImportObject(g.First(), model, Resources.hatchicon.ToImageSource())).ToList();
            model.TextToImport = model.AllTextObjects.GroupBy(t => t.Textbedeutung).Select(g => new ImportObject(g.First(), model, Resources.texticon.ToImageSource())).ToList();
            // One node per surface, preselecting the first surface style.
            model.SurfacesToImport = model.AllSurfaceObjects.Select(d => new ImportObject { OkstraType = d.Bezeichnung, Styles1 = model.SurfaceStyles, Style1 = model.SurfaceStyles.FirstOrDefault().Key }).ToList();
            // Embankments are grouped by type, and the node keeps every object of its group for
            // the creation step.
            model.EmbankmentToImport = model.AllEmbankmentObjects.GroupBy(b => b.Art_Boeschung).Select(g => new ImportObject
            {
                OkstraType = g.Key,
                LinkedEmbankmentObjects = g.ToList(),
                layerID = DrawingHelper.GetLayerID(""),
            }).ToList();
            // One node per alignment, with its Civil type taken from Art_Achse. Its children are
            // its gradients first, then its ground lines.
            foreach (var alignment in model.AllAlignmentObjects)
            {
                var node = new ImportObject
                {
                    OkstraType = alignment.Bezeichnung,
                    Style = AlignmentHelper.GetC3DAlignmentType(alignment.Art_Achse).ToString(),
                    Styles1 = model.AlignmentStyles, Style1 = model.AlignmentStyles.FirstOrDefault().Key,
                    Styles2 = model.AlignmentLabelStyles, Style2 = model.AlignmentLabelStyles.FirstOrDefault().Key,
                };
                foreach (var name in alignment.hat_Gradiente.Select(g => g.Bezeichnung).Concat(alignment.hat_Horizontlinie.Select(h => h.Bezeichnung)))
                    node.ChildObjects.Add(new ImportObject(node) { OkstraType = name, Styles1 = model.ProfileStyles, Style1 = model.ProfileStyles.FirstOrDefault().Key });
                model.AlignmentToImport.Add(node);
            }
            foreach (var alignment in model.AllAlignmentWithCorridor)
            {
                var node = new ImportObject { OkstraType = alignment.Bezeichnung };
                // Codes are gathered from the profile lines of all cross-sections and made
                // distinct, so each code appears once per alignment.
                foreach (var code in alignment.hat_Querprofil.SelectMany(q => q.hat_Profillinie).Select(p => p.Bezeichnung).Distinct())
                    node.ChildObjects.Add(new ImportObject(node) { OkstraType = code, Styles1 = model.SurfaceStyles, Style1 = model.SurfaceStyles.FirstOrDefault().Key });
                model.CorridorToImport.Add(node);
            }
            foreach (var alignment in model.AllAlignmentWithSE)
            {
                var node = new ImportObject { OkstraType = alignment.Bezeichnung };
                // A lane's cross slopes go into the superelevation column of its number.
                foreach (var lane in alignment.hat_Deckenbuch.hat_verallg_Spur.Where(s => s.hat_Querneigungsband != null && s.Spurnummer != 0))
                    node.ChildObjects.Add(new ImportObject(node) { OkstraType = lane.Bezeichnung, OkstraType1 = lane.Spurnummer.ToString(), Style = ((SpurMapping)lane.Spurnummer).ToString() });
                model.SEToImport.Add(node);
            }
            // This checks only the top-level nodes of each list; child nodes are not touched here.
            foreach (var item in model.PointsToImport.Concat(model.LinesToImport).Concat(model.HatchesToImport).Concat(model.TextToImport).Concat(model.SurfacesToImport)
                         .Concat(model.EmbankmentToImport).Concat(model.AlignmentToImport).Concat(model.CorridorToImport).Concat(model.SEToImport))
                item.IsChecked = true;
        }

        /// <summary>
        /// Saves the settings, or rebuilds the settings database by the chosen keyword.
        /// </summary>
        [CommandMethod("OKSTRASETTINGS")]
        public void OkstraSettings()
        {
            var ed = Application.DocumentManager.MdiActiveDocument.Editor;
            var model = new DataBaseModel(CivilApplication.ActiveDocument);
            var choice = ed.GetKeywords(new PromptKeywordOptions("\nOKSTRA settings [Save/New/Update/Reset]", "Save New Update Reset") { Keywords = { Default = "Save" } });
            // Any status other than OK, such as a cancel, leaves the settings untouched.
            if (choice.Status != PromptStatus.OK) return;
            if (choice.StringResult == "Save")
                model.SaveSettings();
            else
                model.ResetAndUpdateDadaBase(Enum.Parse<DBCreatorType>(choice.StringResult));
        }

        /// <summary>
        /// Maps each point, line, hatch and text comparer to a meaning one by one, or resets or
        /// updates the mapping database.
        /// </summary>
        [CommandMethod("OKSTRAMAPPING")]
        public void OkstraMapping()
        {
            var ed = Application.DocumentManager.MdiActiveDocument.Editor;
            var model = new MappingModel();
            var choice = ed.GetKeywords(new PromptKeywordOptions("\nOKSTRA mapping [Map/Update/Reset]", "Map Update Reset") { Keywords = { Default = "Map" } });
            if (choice.Status != PromptStatus.OK) return;
            // Update and Reset rebuild the database and return without asking for any mapping.
            if (choice.StringResult != "Map")
            {
                model.ResetAndUpdateDadaBase(Enum.Parse<DBCreatorType>(choice.StringResult));
                return;
            }
            foreach (var mapping in model.AllPointsData.Concat(model.AllLinesData).Concat(model.AllHatchData).Concat(model.AllTextData))
            {
                var answer = ed.GetString(new PromptStringOptions($"\nMeaning of {mapping.Comparer} <{mapping.SelectedFachData}>: ") { AllowSpaces = true });
                // A cancel returns before SaveDataBase, so answers already given in this run are
                // not saved.
                if (answer.Status == PromptStatus.Cancel) return;
                // A meaning by its name ("Bezeichnung; Fachbedeutung") or by its Fachbedeutung alone.
                var chosen = mapping.AlFachData.FirstOrDefault(f => f == answer.StringResult || f.EndsWith("; " + answer.StringResult));
                // An empty answer, or one that matches no meaning, keeps the current selection.
                // For example, with the entry "A; B", either "A; B" or "B" selects it.
                if (answer.StringResult.Length > 0 && chosen != null)
                    mapping.SelectedFachData = chosen;
                // Every mapping is checked, whether or not its meaning changed.
                mapping.IsChecked = true;
            }
            // The database is saved once, after all mappings have been answered.
            model.SaveDataBase();
        }
    }
}
