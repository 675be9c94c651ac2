using Autodesk.AutoCAD.Runtime;

namespace GaebImport.Report
{
    /// <summary>The start of the GAEB quantity report: all GAEB projects of the drawing into one HTML file.</summary>
    public class ReportCommand
    {
        [CommandMethod("GAEBREPORT")]
        public static void GaebReport() => GaebImport.Report.Report.Execute();
    }
}
