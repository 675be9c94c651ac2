/*
 * Checks the HTML report of the GAEB assignments. The GAEBREPORT command is run only to see it
 * stop at its WPF dialog. The report itself is built directly through ReporterFactory, from the
 * projects that GetAllGaebProjects reads out of a drawing in which GAEBIMPORT first assigned all
 * six items.
 */
using GaebImport.Model.Helpers;
using GaebImport.Report;
using Xunit;

namespace Program.Tests
{
    public class GaebImportReportTests
    {
        private static readonly string GaebFile = Path.Combine(AppContext.BaseDirectory, "samples", "sample.x83");

        [Fact]
        public void ReportStopsAtTheSaveDialog()
        {
            // The five Enters after Bord skip the other items, so one item is assigned before the
            // report is asked for.
            var (output, _) = HostRunner.Run(HostRunner.SamplePath("gaeb.dwg"), "GAEBIMPORT", GaebFile, "Bord", "", "", "", "", "", "GAEBREPORT", "QUIT");

            Assert.Contains("GAEBREPORT failed: it needs WPF", output);
        }

        [Fact]
        public void ReportHoldsEachPositionWithItsObjectsAndTotals()
        {
            var drawing = HostRunner.SamplePath("gaeb.dwg");
            // Gives each of the six items a layer, so every position shows in the report with its
            // total.
            HostRunner.Run(drawing, "GAEBIMPORT", GaebFile, "Bord", "Kanal", "Punkte", "Pflaster", "Asphalt", "Volumen", "QUIT");
            // The report is written beside the drawing, under its name with the extension .html.
            var file = new FileInfo(Path.ChangeExtension(drawing, ".html"));

            // Opening the written file needs a desktop shell, and the box telling of its failure WPF:
            // neither is here, so only the file is looked at.
            Record.Exception(() => ReporterFactory.CreateReporter(file, GaebExtendedDataProperties.GetAllGaebProjects()).CreateReport());

            // Record.Exception above catches the failure to open the file, so the file is read
            // only after the report was written.
            var html = File.ReadAllText(file.FullName);
            Assert.Contains("Mengen aus digitalem Aufmaß", html);
            Assert.Contains("Position : 01.0010 - Bordstein setzen[ m ]", html);
            Assert.Contains("Linie:256", html);
            Assert.Contains("Linie:257", html);
            // Each total must sit in the cell that follows its position's heading. The position is
            // escaped for the regex because it holds brackets and dots.
            foreach (var (position, total) in new[] { ("01.0010[ m ]", "50"), ("01.0030[ Stk ]", "4"), ("02.0010[ m2 ]", "300"), ("02.0020[ m ]", "80"), ("02.0030[ m3 ]", "8") })
                Assert.Matches($@"Gesamtsumme Position:{System.Text.RegularExpressions.Regex.Escape(position)}</div></td><td [^>]*><div [^>]*>{total}</div>", html);
            Assert.Contains("Kanal 1", html);
            Assert.Contains("Steinzeug DN 300", html);
            // The helper renders the sizes, borders, colours and column spans the calls ask for.
            Assert.Contains("font-size:18px;", html);
            Assert.Contains("style=\"border:solid\"", html);
            Assert.Contains("bgcolor=\"#D3D3D3\"", html);
            Assert.Contains("colspan=\"3\"", html);
            Assert.Contains("font-size:20px;", html);
        }

        [Fact]
        public void OnlyAnHtmlFileTakesTheReport()
        {
            // The reporter is chosen by the file's extension, and case does not matter: .txt
            // throws NotSupportedException, while .HTML gives an HtmlReporter.
            Assert.Throws<NotSupportedException>(() => ReporterFactory.CreateReporter(new FileInfo("report.txt"), Array.Empty<GaebImport.ReportHelper.Model.GaebProject>()));
            Assert.IsType<HtmlReporter>(ReporterFactory.CreateReporter(new FileInfo("report.HTML"), Array.Empty<GaebImport.ReportHelper.Model.GaebProject>()));
        }
    }
}
