/*
 * Collects all GAEB projects, shows a German message and stops if there are none, and otherwise
 * asks the user for an HTML target and passes the projects to the factory's reporter. The dialog's
 * default name and folder come from the active drawing's path, with the extension changed to
 * .html.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using GaebImport.Model.Helpers;
using GaebImport.ReportHelper.Model;
using Microsoft.Win32;

namespace GaebImport.Report
{
  public static class Report
  {
    public static void Execute()
    {
      var projects = GaebExtendedDataProperties.GetAllGaebProjects();

      if (projects.Count() == 0) {
        ShowMessageBox("Kein Objekt mit den GAEB-Eigenschaften gefunden");
        return;
      }

      CreateAndSaveReport(projects);
    }

    private static void ShowMessageBox(string message) => System.Windows.MessageBox.Show(message);

    private static void CreateAndSaveReport(IEnumerable<GaebProject> _Projects)
    {
      var target = GetDrawingPath();

      var dialog = new SaveFileDialog {
        Title = "Exportieren nach...",
        Filter = "*.html|*.html",
        FileName = Path.GetFileNameWithoutExtension(target),
        InitialDirectory = Path.GetDirectoryName(target)
      };
      var saveFileDialog1 = dialog;
      // Check if the result is valid.
      if (saveFileDialog1.ShowDialog() == true) {
        target = saveFileDialog1.FileName;
        // The factory throws NotSupportedException unless the chosen name ends in .html, ignoring
        // case.
        var reporter = ReporterFactory.CreateReporter(new FileInfo(target), _Projects);
        reporter.CreateReport();
      }
    }

    private static string GetDrawingPath()
    {
      var doc = Application.DocumentManager.MdiActiveDocument;
      var dbh = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.Current;
      var path = "";
      try {
        path = dbh.FindFile(doc.Name, doc.Database, Autodesk.AutoCAD.DatabaseServices.FindFileHint.Default);

      }
      catch {
        // If the file lookup throws, the path falls back to My Documents plus the document name.
        path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\" + doc.Name;
      }
      // For example, C:\Plans\A.dwg becomes C:\Plans\A.html.
      path = Path.ChangeExtension(path, ".html");
      return path;
    }
  }
}
