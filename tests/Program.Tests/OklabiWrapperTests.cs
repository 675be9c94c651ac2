/*
 * Builds OKSTRA objects in memory, writes them with ExportService to a temporary XML file, and
 * reads the file back with ImportService. Each test then checks the XML and the rebuilt objects
 * with their links. Write and Read form the shared round trip: Write gives each call a new file,
 * and Read accepts versions 2.017 to 2.021 and can take a service the test inspects afterwards.
 * Further tests cover version ranges, key tables and version parsing.
 */
using System.Xml.Linq;
using Oklabi.NET.Wrapper;
using Oklabi_NET;
using Xunit;

namespace Program.Tests
{
    /// <summary>009 as 003 and 017 call it: objects into a Database, ExportService.Write, ImportService.Read, key tables, versions.</summary>
    public class OklabiWrapperTests
    {
        /// <summary>
        /// Written elements are in this namespace, and the XML checks compare qualified names
        /// against it.
        /// </summary>
        private static readonly XNamespace Ok = "http://schema.okstra.de/2021/okstra";

        private static GeoPunkt Punkt(double x, double y, double z) => GeoPunkt.Erzeuge(Koordinate.Erzeuge(x, y, z));

        private static FileInfo Write(Database db)
        {
            var file = new FileInfo(Path.Combine(Path.GetTempPath(), "oklabi-tests", Guid.NewGuid().ToString("N") + ".xml"));
            file.Directory.Create();
            // Only the Software metadata entry is set; it comes out as the metadata Software
            // element.
            new ExportService(db.Datenbestand).Write(file, new Dictionary<eMetadaten, string> { [eMetadaten.Software] = "Tests" });
            return file;
        }

        /// <summary>
        /// Passing in a service lets the caller read its BundesLand and OkVersion after the read.
        /// </summary>
        private static HashSet<OkstraObject> Read(FileInfo file, ImportService service = null) =>
            (service ?? new ImportService()).Read(file, OkstraVersion.Two017, OkstraVersion.Two021);

        [Fact]
        public void AnAxisAndAParcelWrittenToOkstraXmlAreReadBackIntoTheSameObjects()
        {
            // The FBL version 1.2 of "HE" comes back from the read as "HE 1.2".
            var db = new Database(OkstraVersion.Parse("2.021"), FblVersion.Erzeuge(1, 2, "HE"));
            var a = new Achshauptpunkt { Punktgeometrie = Punkt(100, 200, 50.5) };
            var b = new Achshauptpunkt { Punktgeometrie = Punkt(200, 200, 51) };
            var gerade = new Achselement { Elementtyp = "1", Laenge = 100, Anfangsstation_rechnerisch = 0, beginnt_bei_Achshauptpunkt = a, endet_bei_Achshauptpunkt = b };
            // The arc starts at b, where the straight ends, so both elements share one point
            // object; the arc is given no end point.
            var bogen = new Achselement { Elementtyp = "2", Laenge = 57.25, Radius_zu_Beginn = 300, Anfangsstation_rechnerisch = 100, beginnt_bei_Achshauptpunkt = b };
            var achse = new Achse { Bezeichnung = "Achse 1", Art_Achse = "1", hat_Achselement = { gerade, bogen } };
            var rand = GeoLinie.Erzeuge();
            // The ring repeats its first point at the end, so it is closed.
            foreach (var (x, y) in new[] { (0.0, 0.0), (30.0, 0.0), (30.0, 20.0), (0.0, 0.0) })
                rand.FuegeHinzu(GeoPunkt.Erzeuge(Koordinate.Erzeuge(x, y)));
            var flurstueck = new Flurstueck { Flurstueck_Zaehler = "12", Flurstueck_Nenner = "3", Flaeche = 300, Flaechengeometrie = GeoFlaeche.Erzeuge(rand) };
            var gemarkung = new Gemarkung { Schluessel = "061234", hat_Flurstuecke = { flurstueck } };
            var person = new Person { Name = "Muster", Vorname = "Erika" };
            var eigentum = new Person_Flurstueck { Flurstueck = flurstueck, Person = person, Verhaeltnis = "V" };
            var land = new Land { LandName = "Deutschland", postalischer_Code = "D" };
            // Elements are written in this order, and the XML check relies on it.
            foreach (OkstraObject o in new OkstraObject[] { a, b, gerade, bogen, achse, flurstueck, gemarkung, person, eigentum, land })
                db.Add(o);

            var file = Write(db);

            // Well-formed OKSTRA XML with the objects in it.
            var xml = XDocument.Load(file.FullName);
            Assert.Equal(Ok + "OKSTRA", xml.Root.Name);
            Assert.Equal(new[] { "Achshauptpunkt", "Achshauptpunkt", "Achselement", "Achselement", "Achse", "Flurstueck", "Gemarkung", "Person", "Person_Flurstueck", "Land" },
                xml.Root.Element(Ok + "Objekte").Elements().Select(e => e.Name.LocalName));
            Assert.Equal("Tests", xml.Root.Element(Ok + "metadata").Element(Ok + "Software").Value);

            var service = new ImportService();
            var read = Read(file, service);
            Assert.Equal("HE 1.2", service.BundesLand);
            Assert.Equal("2.021", service.OkVersion.GibText());
            // All ten objects come back; none is merged or dropped.
            Assert.Equal(10, read.Count);

            var achse2 = Assert.Single(read.OfType<Achse>());
            Assert.Equal(("Achse 1", "1"), (achse2.Bezeichnung, achse2.Art_Achse));
            // Sorted by station so the checks do not depend on collection order.
            var elemente = achse2.hat_Achselement.OrderBy(e => e.Anfangsstation_rechnerisch).ToList();
            Assert.Equal(new[] { ("1", 100.0, 0.0), ("2", 57.25, 300.0) }, elemente.Select(e => (e.Elementtyp, e.Laenge, e.Radius_zu_Beginn)));
            // The shared point is rebuilt as one object, not as two equal ones.
            Assert.Same(elemente[0].endet_bei_Achshauptpunkt, elemente[1].beginnt_bei_Achshauptpunkt);
            // Each relation is read from both sides, though each was written only from the object added later.
            Assert.All(elemente, e => Assert.Same(achse2, e.gehoert_zu_Achse));
            Assert.Same(elemente[1], Assert.Single(elemente[1].beginnt_bei_Achshauptpunkt.Beginn_von_Achselement));
            var start = elemente[0].beginnt_bei_Achshauptpunkt.Punktgeometrie;
            // Z is kept along with X and Y.
            Assert.Equal((100.0, 200.0, 50.5), (start.X(), start.Y(), start.Z()));

            var eigentum2 = Assert.Single(read.OfType<Person_Flurstueck>());
            Assert.Equal("V", eigentum2.Verhaeltnis);
            Assert.Equal("Muster", eigentum2.Person.Name);
            Assert.Equal(("12", "3", 300.0), (eigentum2.Flurstueck.Flurstueck_Zaehler, eigentum2.Flurstueck.Flurstueck_Nenner, eigentum2.Flurstueck.Flaeche));
            Assert.Same(eigentum2, Assert.Single(eigentum2.Flurstueck.Person_Flurstueck));
            // The Gemarkung's only parcel is the same Flurstueck instance.
            Assert.Same(eigentum2.Flurstueck, Assert.Single(Assert.Single(read.OfType<Gemarkung>()).hat_Flurstuecke));
            var ring = (GeoLinie)Assert.Single(eigentum2.Flurstueck.Flaechengeometrie.GibKomponenten());
            Assert.Equal(new[] { (0.0, 0.0), (30.0, 0.0), (30.0, 20.0), (0.0, 0.0) }, ring.GibKomponenten().Cast<GeoPunkt>().Select(p => (p.X(), p.Y())));
            // Written under its OKSTRA name "Land", read back under that name too.
            var land2 = Assert.Single(read.OfType<Land>());
            Assert.Equal(("Deutschland", "D"), (land2.LandName, land2.postalischer_Code));
            // The service is released by hand at the end.
            service.DisposeOkstraService();
        }

        [Fact]
        public void ALineOfStraightPartsAndArcsIsReadBackPartByPart()
        {
            // As 003 builds line geometry: a wrapper line of a straight part and an arc.
            var linie = GeoLinie.Erzeuge();
            // The straight part is its own line of two points, wrapped in AnyType before it is
            // added.
            var gerade = GeoLinie.Erzeuge();
            gerade.FuegeHinzu(Punkt(-10, 10, 1));
            gerade.FuegeHinzu(Punkt(0, 10, 1));
            linie.FuegeHinzu(AnyType.Erzeuge(gerade));
            // The arc gets its start (0, 10), then its end (10, 0) and a point (√50, √50) between
            // them; all three lie 10 from the origin, a quarter circle.
            var bogen = AnyType.Erzeuge(Punkt(0, 10, 1), true);
            bogen.FuegeHinzu(Punkt(10, 0, 1));
            bogen.FuegeHinzu(Punkt(Math.Sqrt(50), Math.Sqrt(50), 1));
            bogen.Setze(GeoKreisbogen.Erzeuge(bogen));
            linie.FuegeHinzu(bogen);
            var db = new Database(OkstraVersion.Parse("2.021"), null);
            db.Add(new AllgemeineGeometrieobjekte.allgemeines_Linienobjekt { Liniengeometrie = linie, fachliche_Bedeutung = "Bord" });

            var read = Assert.Single(Read(Write(db)).OfType<AllgemeineGeometrieobjekte.allgemeines_Linienobjekt>()).Liniengeometrie;

            var teile = read.GibKomponenten().ToList();
            Assert.Equal(new[] { (-10.0, 10.0), (0.0, 10.0) }, ((GeoLinie)teile[0]).GibKomponenten().Cast<GeoPunkt>().Select(p => (p.X(), p.Y())));
            // The second part comes back as an arc that keeps its end (10, 0).
            var arc = Assert.IsType<GeoKreisbogen>(teile[1]);
            Assert.Equal((10.0, 0.0), (arc.GibEndPunkt().X(), arc.GibEndPunkt().Y()));
            // The whole line starts where the straight part starts, keeping its Z of 1.
            Assert.Equal((-10.0, 10.0, 1.0), (read.GibAnfangsPunkt().X(), read.GibAnfangsPunkt().Y(), read.GibAnfangsPunkt().Z()));
        }

        [Theory]
        [InlineData("2.017", "Erwerbsflaeche", "hat_Erwerbsflaeche")]
        [InlineData("2.021", "Erwerbsteilflaeche", "hat_Erwerbsteilflaeche")]
        public void ClassesAndPropertiesOutsideTheirVersionRangeAreNotWritten(string version, string written, string property)
        {
#pragma warning disable CS0618 // Erwerbsflaeche is obsolete from 2.018 on, which is what is tested.
            // Only the version set on the Database decides what is written.
            var db = new Database(OkstraVersion.Parse(version), null);
            var flurstueck = new Flurstueck { Flurstueck_Zaehler = "7" };
            var alt = new Erwerbsflaeche { in_Flurstueck = flurstueck, Bedarfsflaeche = 12 };
            var neu = new Erwerbsteilflaeche { in_Flurstueck = flurstueck, Bedarfsflaeche = 12 };
#pragma warning restore CS0618
            // Both area kinds are added, each pointing to the same parcel.
            db.Add(alt);
            db.Add(neu);
            db.Add(flurstueck);

            var objekte = XDocument.Load(Write(db).FullName).Root.Elements().Single(e => e.Name.LocalName == "Objekte").Elements().ToList();

            // Of the two area kinds, only the one valid in the version is written, followed by the
            // parcel.
            Assert.Equal(new[] { written, "Flurstueck" }, objekte.Select(e => e.Name.LocalName));
            // Filtering to Flurstueck_Zaehler and hat_ names leaves the counter and the one back
            // reference allowed in that version.
            Assert.Equal(new[] { "Flurstueck_Zaehler", property }, objekte[1].Elements().Select(e => e.Name.LocalName).Where(n => n.StartsWith("hat_") || n == "Flurstueck_Zaehler"));
        }

        [Theory]
        [InlineData("1", "1", "zu erwerbende Fläche")]
        [InlineData("?", null, null)]
        public void AKeyTableValueIsWrittenAsItsEntryAndReadBack(string erwerbsart, string readBack, string langtext)
        {
            var db = new Database(OkstraVersion.Parse("2.021"), null);
            // The plan number is set so the read-back shows the object is kept even without an
            // Erwerbsart.
            db.Add(new Erwerbsteilflaeche { Erwerbsart = erwerbsart, GE_Plannummer = "GE-1" });
            var file = Write(db);

            // With "?" there is no Erwerbsart element, so ?. gives null and Langtext compares as
            // null; with "1" there is an entry holding its Langtext.
            var entry = XDocument.Load(file.FullName).Descendants(Ok + "Erwerbsteilflaeche").Single().Element(Ok + "Erwerbsart")?.Elements().Single();
            Assert.Equal(langtext, entry?.Element(Ok + "Langtext").Value);
            // An unknown Kennung is left out, the rest of the object is written.
            var read = Assert.Single(Read(file).OfType<Erwerbsteilflaeche>());
            Assert.Equal((readBack, "GE-1"), (read.Erwerbsart, read.GE_Plannummer));
        }

        [Fact]
        public void AFileOutsideTheAllowedVersionsIsRefused()
        {
            // An empty database still writes a file of version 2.021.
            var file = Write(new Database(OkstraVersion.Parse("2.021"), null));

            // 2.021 lies outside 2.017 to 2.020, so the read throws, and the message names the
            // file's version.
            var e = Assert.Throws<VersionIsNotAllowed>(() => new ImportService().Read(file, OkstraVersion.Two017, OkstraVersion.Two020));
            Assert.Contains("2.021", e.Message);
            // A range from 2.021 to 2.021 admits the file, so both bounds are inclusive; the empty
            // file yields an empty set.
            Assert.Empty(new ImportService().Read(file, OkstraVersion.Two021, OkstraVersion.Two021));
        }

        [Fact]
        public void GetTableGivesKennungToLangtextAndNothingForAnUnknownTable()
        {
            var version = OkstraVersion.Parse(OkstraVersion.Two021);

            // Keys are Kennungen and values are Langtexte; element types 1 and 2 used in these
            // tests are Gerade and Kreisbogen.
            Assert.Equal(new Dictionary<string, string> { ["1"] = "Gerade", ["2"] = "Kreisbogen", ["12"] = "Klothoide" },
                Schluesseltabelle.GetTable("Achselementtyp", version));
            // An unknown table name gives an empty table instead of an exception.
            Assert.Empty(Schluesseltabelle.GetTable("Keine_Tabelle", version));
        }

        [Fact]
        public void VersionsParseCompareInclusivelyAndTheLibraryBoundTakesInEverySupportedOne()
        {
            // Every supported version text parses and prints back unchanged.
            Assert.Equal(new[] { "2.017", "2.018", "2.019", "2.020", "2.021" }, OkstraVersion.GetAllSupportedVersions().Select(v => OkstraVersion.Parse(v).GibText()));
            // The range from 2.018 to 2.020 includes both ends, so only 2.017 and 2.021 fall
            // outside it.
            var range = new OkstraVersionAttribute(OkstraVersion.Two020, OkstraVersion.Two018);
            Assert.Equal(new[] { false, true, true, true, false }, OkstraVersion.GetAllSupportedVersions().Select(v => range.IsAllowedVersion(OkstraVersion.Parse(v))));
            // The library-version form of the attribute admits all five supported versions.
            var library = new OkstraVersionAttribute(OklabiVersion.V2022_0);
            Assert.All(OkstraVersion.GetAllSupportedVersions(), v => Assert.True(library.IsAllowedVersion(OkstraVersion.Parse(v))));
            // A version text without the dot is refused with IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => OkstraVersion.Parse("2021"));
        }
    }
}
