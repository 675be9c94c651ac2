/*
 * Drives GRUNDERWERBREPORT through the host with scripted answers on a fresh copy of the sample
 * drawing. It then checks the console summary and the HTML report the command writes next to that
 * copy. The assertions match raw HTML fragments, so line breaks, entity escapes and spacing in the
 * report are all part of what is tested.
 */
using Xunit;

namespace Program.Tests
{
    public class GrunderwerbReportTests
    {
        [Fact]
        public void RegisterListsTheParcelsWithPartsWithTheirIdsOwnersAndAreas()
        {
            var drawing = HostRunner.SamplePath("grunderwerb.dwg");
            var (output, _) = HostRunner.Run(drawing, "GRUNDERWERBREPORT", "Flurstuecke", "Teilflaechen", "ALL", "Achse 1", "1", "B 1 Ortsumgehung", "Abschnitt 2", "10.2 1", "QUIT");

            Assert.Contains("3 parcels read.", output);
            // The report is looked up in the drawing copy's own folder, which is new for each run,
            // so a report left by an earlier run cannot satisfy the checks.
            var report = File.ReadAllText(Path.Combine(Path.GetDirectoryName(drawing), "grunderwerb_grunderwerb.html"));
            Assert.Contains("B 1 Ortsumgehung", report);
            Assert.Contains("zu Unterlage / Blatt-Nr.: 10.2 1", report);
            // Parcel 12: acquired and (in two pieces) temporarily used; parcel 13/2: acquired and permanently charged.
            Assert.Contains("10.1 1<br/>10.1 2<br/><br/>", report);
            Assert.Contains("10.1 3<br/>10.1 4<br/><br/>", report);
            Assert.Contains("0+060.00<br/>0+060.00<br/>", report);
            // Non-ASCII letters are expected as numeric character references, with the owner's
            // name and address lines split by <br/>.
            Assert.Contains("M&#252;ller, Hans<br/>Hauptstra&#223;e, 1, 12345<br/>Musterdorf", report);
            Assert.Contains("Schmidt, Anna<br/>Feldweg, 7, 12346<br/>Musterstadt<br/><br/>Gemeinde Musterdorf", report);
            Assert.Contains("3456<br/>1&nbsp;&nbsp;13/2<br/>", report);
            Assert.Contains(">2000<br/></div>", report);
            Assert.Contains("><br/>1000<br/></div>", report);
            Assert.Contains("><br/>800<br/></div>", report);
            // Parcel 14 has no parts and is left out.
            Assert.DoesNotContain("1&nbsp;&nbsp;14", report);
        }
    }
}
