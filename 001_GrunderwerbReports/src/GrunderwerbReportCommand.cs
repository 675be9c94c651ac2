using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Grunderwerb.Geospatial;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Grunderwerb.Reports
{
    /// <summary>
    /// The start of the land-acquisition register: parcels and parts of the selected Map features, then
    /// the two descriptions and the sheet number, and the register as HTML beside the drawing.
    /// </summary>
    public class GrunderwerbReportCommand
    {
        [CommandMethod("GRUNDERWERBREPORT")]
        public static void GrunderwerbReport()
        {
            var doc = AcApp.DocumentManager.MdiActiveDocument;
            var input = ParcelPrompts.Ask(doc.Editor);
            if (input == null) return;
            string Ask(string what)
            {
                var result = doc.Editor.GetString(new PromptStringOptions("\n" + what) { AllowSpaces = true });
                return result.Status == PromptStatus.OK ? result.StringResult : null;
            }
            var beschreibung1 = Ask("Beschreibung 1");
            var beschreibung2 = Ask("Beschreibung 2");
            var blattNr = Ask("Blatt-Nr.");
            if (beschreibung1 == null || beschreibung2 == null || blattNr == null) return;

            var parcels = input.GetAllParcels();
            var path = ParcelPrompts.BesideDrawing(doc.Database, "_grunderwerb.html");
            new GrunderwerbReport().CreateReport(path, parcels, beschreibung1, beschreibung2, blattNr);
            doc.Editor.WriteMessage($"\n{parcels.Count} parcels read. Register written to {path}\n");
        }
    }
}
