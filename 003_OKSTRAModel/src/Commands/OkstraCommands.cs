using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using OKSTRA.Model.Export;
using OKSTRA.Model.Exporter;
using OKSTRA.Model.OklabiHelper;
using OKSTRA.Model.Utilities;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace OKSTRA.Model.Commands
{
    /// <summary>
    /// The starts of the OKSTRA exchange. The choices the dialogs would offer are asked on the
    /// command line, with the models' own defaults.
    /// </summary>
    public class OkstraCommands
    {
        [CommandMethod("OKSTRAEXPORT")]
        public void OkstraExport()
        {
            var ed = Application.DocumentManager.MdiActiveDocument.Editor;
            var model = new ExportModel(CivilApplication.ActiveDocument);
            if (model.States == null || model.States.Count == 0 || model.PointsToExport == null)
            {
                ed.WriteMessage("\nThe OKSTRA settings or the drawing could not be read.\n");
                return;
            }
            var state = ed.GetString(new PromptStringOptions($"\nState <{model.SelectedState.Name}>: ") { AllowSpaces = true });
            if (state.Status == PromptStatus.Cancel) return;
            if (state.StringResult.Length > 0)
                model.SelectedState = model.States.FirstOrDefault(s => s.Name == state.StringResult) ?? model.SelectedState;
            CheckAll(model);
            var path = ed.GetString(new PromptStringOptions($"\nOKSTRA file <{model.ExportPath}>: ") { AllowSpaces = true });
            if (path.Status == PromptStatus.Cancel) return;
            if (path.StringResult.Length > 0)
                model.ExportPath = path.StringResult;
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
            List<ExportableObject> Nodes(IEnumerable<string> names, Action<ExportableObject> set = null) =>
                names.Distinct().Select(name => { var node = new ExportableObject(name) { IsChecked = true }; set?.Invoke(node); return node; }).ToList();

            model.PointsObjects = Nodes(model.PointsToExport.Select(p => p.CodeName), n => n.UpdateData(state.PointData, n.Name));
            model.LinesObjects = Nodes(model.LinesToExport.Select(l => l.LayerName), n => n.UpdateData(state.LineData, n.Name));
            model.HatchesObjects = Nodes(model.HatchesToExport.Select(h => h.LayerName), n => n.UpdateData(state.HatchData, n.Name));
            model.TextsObjects = Nodes(model.TextsToExport.Select(t => t.LayerName), n => n.UpdateData(state.TextData, n.Name));
            model.DGMObjects = Nodes(model.DGMToExport.Select(d => d.Name), n =>
            {
                n.SelectedOkstraType = model.OkstraDGMTypesCollection.First();
                n.SelectedFachbedeutung = state.GetFachbedeutungByComparer(n.Name, FachDataType.Point);
                n.SelectedFachbedeutung1 = state.GetFachbedeutungByComparer(n.Name, FachDataType.Line);
            });
            var groundTypes = Oklabi.NET.Wrapper.Schluesseltabelle.GetTable("Art_Horizontlinie", model.SelectedOkstraVersion).Select(t => t.Value + ";" + t.Key).OrderBy(t => t);
            model.AlignmentObjects = Nodes(model.AlignmentToExport.Select(a => ((AlignmentTypeMapper)(int)a.C3DType).GetDescription()), group =>
                group.ChildObjects = Nodes(model.AlignmentToExport.Where(a => ((AlignmentTypeMapper)(int)a.C3DType).GetDescription() == group.Name).Select(a => a.Name), n =>
                {
                    var alignment = model.AlignmentToExport.First(a => a.Name == n.Name);
                    n.SelectedOkstraType = model.OkstraAlignmentTypesCollection.FirstOrDefault(t => t.Split(';').Last() == ((int)alignment.C3DType).ToString()) ?? model.OkstraAlignmentTypesCollection.First();
                    n.SelectedOkstraType1 = model.OkstraNetzCollection.First();
                    n.SelectedOkstraType2 = model.StreetCatgryCollection.First();
                    n.ChildObjects = Nodes(alignment.Profiles.Select(p => p.Name), p => p.SelectedOkstraType =
                        alignment.Profiles.First(x => x.Name == p.Name).ProfileType == ProfileType.EG ? groundTypes.First() : model.OkstraProfileTypesCollection.First());
                }));
            model.CorridorObjects = Nodes(model.CorridorToExport.Select(c => c.Name), n =>
            {
                var corridor = model.CorridorToExport.First(c => c.Name == n.Name);
                n.ChildObjects = Nodes(corridor.Baselines.Select(b => b.BaseLineName), b =>
                    b.ChildObjects = Nodes(corridor.CodeNames, code => code.SelectedOkstraType = model.CrossSectionTypsCollection.First()));
            });
            model.SEObjects = Nodes(model.SEToExport.Select(s => s.AlignmentName), n =>
                n.ChildObjects = Nodes(model.SEToExport.First(s => s.AlignmentName == n.Name).OffsetAlignmentData.Select(o => o.SpurName), lane =>
                {
                    lane.SelectedOkstraType = n.Name;
                    lane.SelectedOkstraType1 = model.SpurTypsCollection.First();
                }));
            model.EmbankmentObjects = Nodes(model.EmbankmentToExport.Select(e => e.Name), n => n.SelectedOkstraType = model.OkstraEmbankmentTypesCollection.First());
        }
    }
}
