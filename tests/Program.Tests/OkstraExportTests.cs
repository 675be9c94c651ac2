/*
 * Tests the parcel export end to end. The export command runs in the host on the sample drawing
 * with scripted answers, and the written OKSTRA file is then read back with ImportService to check
 * its parcels, acquisition parts, owners and land uses. A second test edits the drawing so that
 * one part number cannot be read, then checks that the parcel is named on the command line while
 * all three parcels are still exported.
 */
using Oklabi.NET.Wrapper;
using Xunit;

namespace Program.Tests
{
    public class OkstraExportTests
    {
        [Fact]
        public void OkstraFileHoldsTheParcelsWithTheirPartsOwnersAndLandUses()
        {
            var drawing = HostRunner.SamplePath("grunderwerb.dwg");
            // The strings after the command answer its prompts in order, and QUIT closes the host.
            var (output, _) = HostRunner.Run(drawing, "GRUNDERWERBOKSTRA", "ax_flurstueck", "Teilflaechen", "ALL", "Achse 1", "1", "Niedersachsen", "QUIT");
            Assert.Contains("3 parcels exported", output);

            var service = new ImportService();
            // The file is written next to the drawing, named after it with
            // "_grunderwerb_okstra.xml" appended.
            var read = service.Read(new FileInfo(Path.Combine(Path.GetDirectoryName(drawing), "grunderwerb_grunderwerb_okstra.xml")), OkstraVersion.Two017, OkstraVersion.Two021);
            // The service is disposed right after reading; the objects already read and BundesLand
            // are still checked afterwards.
            service.DisposeOkstraService();
            Assert.Equal("Niedersachsen 2.1", service.BundesLand);

            var gemarkung = Assert.Single(read.OfType<Gemarkung>());
            Assert.Equal("053456", gemarkung.Schluessel);
            var parcels = read.OfType<Flurstueck>().OrderBy(f => f.Flurstueck_Zaehler).ToList();
            // Parcels are compared as numerator and denominator pairs; parcels 12 and 14 have an
            // empty denominator.
            Assert.Equal(new[] { ("12", ""), ("13", "2"), ("14", "") }, parcels.Select(f => (f.Flurstueck_Zaehler, f.Flurstueck_Nenner)));
            // Assert.Same checks that every parcel refers to the one Gemarkung instance, not to a
            // copy of it.
            Assert.All(parcels, f => Assert.Same(gemarkung, f.in_Gemarkung));

            // Erwerbsart 1-3 by kind, the part number from the parcel's ID of that kind; an empty purpose ("?") has no key entry.
            var parts = read.OfType<Erwerbsteilflaeche>().OrderBy(p => p.laufende_Nummer_Teilflaeche).ToList();
            // The parts are ordered by part number, and two parts share number 2. Areas are
            // rounded to six places before comparing, and an empty purpose reads back as null.
            Assert.Equal(new[] { ("1", "1", "S", 2000.0), ("2", "2", null, 500), ("2", "2", null, 500), ("1", "3", "S", 2000), ("3", "4", "V", 800) },
                parts.Select(p => (p.Erwerbsart, p.laufende_Nummer_Teilflaeche, p.Erwerbszweck, Math.Round(p.Bedarfsflaeche, 6))));
            // Parcel 12 has three parts and 13 has two, so parcel 14 has none.
            Assert.Equal(new[] { "12", "12", "12", "13", "13" }, parts.Select(p => p.in_Flurstueck.Flurstueck_Zaehler));

            // Hans Müller owns 12 and 14 and is written once.
            Assert.Equal(new[] { "Gemeinde Musterdorf", "Müller", "Schmidt" }, read.OfType<Person>().Select(p => p.Name).OrderBy(n => n));
            Assert.Equal(new[] { ("12", "Müller"), ("13", "Gemeinde Musterdorf"), ("13", "Schmidt"), ("14", "Müller") },
                read.OfType<Person_Flurstueck>().Select(p => (p.Flurstueck.Flurstueck_Zaehler, p.Person.Name)).OrderBy(p => p));
            Assert.Equal("Hauptstraße 1", read.OfType<Person>().Single(p => p.Name == "Müller").Anschrift.Strasse);

            // Parcel 13 is split between two land uses of 5000 each, while 12 and 14 each have
            // one.
            Assert.Equal(new[] { ("12", "Ackerland", 10000.0), ("13", "Ackerland", 5000), ("13", "Grünland", 5000), ("14", "Straßenverkehr", 10000) },
                read.OfType<Nutzungsartteilflaeche>().Select(n => (n.von_Flurstueck.Flurstueck_Zaehler, n.hat_Nutzungsart.Bezeichnung, n.Teilflaeche)).OrderBy(n => n));
            // The three distinct land uses read back with their keys, sorted.
            Assert.Equal(new[] { 420010000, 430011010, 430011020 }, read.OfType<Nutzungsart>().Select(n => n.Nutzungsartschluessel_ALK).OrderBy(k => k));
        }

        [Fact]
        public void AParcelWhosePartNumberCannotBeReadIsNamedOnTheCommandLine()
        {
            var drawing = HostRunner.SamplePath("grunderwerb.dwg");
            // The drawing file is rewritten as text with one quoted value replaced before the
            // export runs.
            File.WriteAllText(drawing, File.ReadAllText(drawing).Replace("\"10.1 1\"", "\"101\""));
            var (output, _) = HostRunner.Run(drawing, "GRUNDERWERBOKSTRA", "ax_flurstueck", "Teilflaechen", "ALL", "Achse 1", "1", "Niedersachsen", "QUIT");
            // The parcel is named as numerator and denominator; its denominator is empty, hence
            // "12/".
            Assert.Contains("Parcel 12/ is incomplete", output);
            // The incomplete parcel is still among the exported ones.
            Assert.Contains("3 parcels exported", output);
        }
    }
}
