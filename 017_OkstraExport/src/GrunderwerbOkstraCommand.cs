using Autodesk.AutoCAD.Runtime;
using Autodesk.Gis.Map.Platform;
using Grunderwerb.Geospatial;
using OkstraExport.Helper;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace OkstraExport
{
    /// <summary>
    /// The start of the OKSTRA export of the land acquisition: parcels and parts of the selected Map
    /// features, the state whose feature list the file follows, and the OKSTRA file beside the drawing.
    /// </summary>
    public class GrunderwerbOkstraCommand
    {
        [CommandMethod("GRUNDERWERBOKSTRA")]
        public static void GrunderwerbOkstra()
        {
            var doc = AcApp.DocumentManager.MdiActiveDocument;
            var input = ParcelPrompts.Ask(doc.Editor);
            if (input == null) return;
            var states = OKLABIHelper.GetAllStates();
            var stateName = ParcelPrompts.AskName(doc.Editor, "State", states.FirstOrDefault()?.Name);
            var state = states.FirstOrDefault(s => s.Name == stateName || s.StateName == stateName);
            if (state == null)
            {
                doc.Editor.WriteMessage("\nNo feature list for the state " + stateName + ".\n");
                return;
            }

            var parcels = input.GetAllParcels();
            var file = new FileInfo(ParcelPrompts.BesideDrawing(doc.Database, "_grunderwerb_okstra.xml"));
            new Create(state, file, parcels, (AcMapLayer)input.ParcelLayer, input.IsSaGis);
            doc.Editor.WriteMessage($"\n{parcels.Count} parcels exported to {file.FullName}\n");
        }
    }
}
