// Stand-in for the OKSTRA XML form the Oklabi_NET converters write and read: GML 3.2 geometry, xlink references,
// key table values inline with Kennung and Langtext, simple values typed with xsi:type.
using System.Globalization;
using System.Xml.Linq;

namespace Oklabi_NET
{
    internal static partial class OkstraXml
    {
        internal static readonly XNamespace Gml = "http://www.opengis.net/gml/3.2";
        internal static readonly XNamespace XLink = "http://www.w3.org/1999/xlink";
        internal static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";
        internal static readonly XNamespace Xs = "http://www.w3.org/2001/XMLSchema";
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        // ---- out ----

        internal static XDocument Dokument(Datenbestand db, IReadOnlyDictionary<eMetadaten, string> metadaten)
        {
            var version = db.GibVersion();
            XNamespace ok = version.GibFachdatenmodell().Namensraum;
            var ids = db.Objekte.ToDictionary(o => o, o => "ID_" + o.OID);
            var meta = new XElement(ok + "metadata", new XElement(ok + "Version", version.GibText()));
            if (db.Fbl?.Version is { } fbl)
                meta.Add(new XElement(ok + "Fachbedeutungsliste", new XAttribute("Bundesland", fbl.GibBundesland() ?? ""),
                    new XAttribute("Hauptversion", fbl.GibHauptversion()), new XAttribute("Unterversion", fbl.GibUnterversion())));
            foreach (var m in metadaten)
                meta.Add(new XElement(ok + m.Key.ToString(), m.Value));
            return new XDocument(new XDeclaration("1.0", "UTF-8", null),
                new XElement(ok + "OKSTRA",
                    new XAttribute(XNamespace.Xmlns + "okstra", ok), new XAttribute(XNamespace.Xmlns + "gml", Gml),
                    new XAttribute(XNamespace.Xmlns + "xlink", XLink), new XAttribute(XNamespace.Xmlns + "xsi", Xsi),
                    new XAttribute(XNamespace.Xmlns + "xs", Xs),
                    new XAttribute(Xsi + "schemaLocation", $"{ok.NamespaceName} {ok.NamespaceName}.xsd"),
                    meta,
                    new XElement(ok + "Objekte", db.Objekte.Select(o => Objekt(ok, o, ids, ids[o])))));
        }

        private static XElement Objekt(XNamespace ok, Fachobjekt objekt, Dictionary<Fachobjekt, string> ids, string id)
        {
            var e = new XElement(ok + objekt.GibObjektartname());
            if (id is not null)
                e.Add(new XAttribute(Gml + "id", id));
            foreach (var (name, wert) in objekt.Eigenschaften)
                foreach (var w in wert.Werte)
                    e.Add(Wert(ok, name, w, ids));
            return e;
        }

        /// <summary>One property element per value: objects of the store by reference, others inline.</summary>
        private static XElement Wert(XNamespace ok, string name, object wert, Dictionary<Fachobjekt, string> ids)
        {
            var e = new XElement(ok + name);
            switch (wert)
            {
                case Fachobjekt f when ids.TryGetValue(f, out var id):
                    e.Add(new XAttribute(XLink + "href", "#" + id));
                    break;
                case Fachobjekt f:
                    e.Add(Objekt(ok, f, ids, null));
                    break;
                case Geometrie g:
                    e.Add(Geometrie(g));
                    break;
                case Datum d:
                    e.Add(Typ(d.Text.Contains('T') ? "dateTime" : "date"), d.Text);
                    break;
                case string s:
                    e.Add(Typ("string"), s);
                    break;
                case int i:
                    e.Add(Typ("int"), i.ToString(Inv));
                    break;
                case double d:
                    e.Add(Typ("double"), Zahl(d));
                    break;
                case float f:
                    e.Add(Typ("float"), Zahl(f));
                    break;
                case bool b:
                    e.Add(Typ("boolean"), b ? "true" : "false");
                    break;
            }
            return e;
        }

        private static XAttribute Typ(string typ) => new(Xsi + "type", "xs:" + typ);

        /// <summary>Rounded to the precision set in Umgebung, else written in full.</summary>
        private static string Zahl(double d) =>
            Umgebung.GibNachkommastellen() is int n ? Math.Round(d, n).ToString(Inv) : d.ToString("R", Inv);

        private static XElement Geometrie(Geometrie g) => g switch
        {
            GeoPunkt p => new XElement(Gml + "Point", PosListe("pos", new[] { p })),
            GeoKreisbogen k => new XElement(Gml + "Curve", new XElement(Gml + "segments",
                new XElement(Gml + "Arc", PosListe("posList", new[] { k.Anfang, k.Bogenpunkt, k.Ende })))),
            GeoLinie l when l.Komponenten.All(k => k is GeoPunkt) =>
                new XElement(Gml + "LineString", PosListe("posList", l.Komponenten.Cast<GeoPunkt>())),
            GeoLinie l => new XElement(Gml + "CompositeCurve", Laeufe(l.Komponenten).Select(k => new XElement(Gml + "curveMember", Geometrie(k)))),
            GeoFlaeche f => new XElement(Gml + "Polygon", f.Komponenten.Select((r, i) =>
                new XElement(Gml + (i == 0 ? "exterior" : "interior"), new XElement(Gml + "Ring", new XElement(Gml + "curveMember", Geometrie(r)))))),
            _ => throw new NotSupportedException($"{g.GetType().Name} cannot be written to OKSTRA XML."),
        };

        /// <summary>Loose points among curves go into a line string of their own.</summary>
        private static IEnumerable<Geometrie> Laeufe(List<Geometrie> komponenten)
        {
            GeoLinie lauf = null;
            foreach (var k in komponenten)
            {
                if (k is GeoPunkt p)
                {
                    lauf ??= GeoLinie.Erzeuge();
                    lauf.FuegeHinzu(p);
                    continue;
                }
                if (lauf is not null)
                    yield return lauf;
                lauf = null;
                yield return k;
            }
            if (lauf is not null)
                yield return lauf;
        }

        private static XElement PosListe(string name, IEnumerable<GeoPunkt> punkte)
        {
            var liste = punkte.ToList();
            int dim = liste.Count > 0 && liste.All(p => p.Koordinate.Z.HasValue) ? 3 : 2;
            var zahlen = liste.SelectMany(p => dim == 3 ? new[] { p.X(), p.Y(), p.Z() } : new[] { p.X(), p.Y() });
            return new XElement(Gml + name, new XAttribute("srsDimension", dim), string.Join(" ", zahlen.Select(Zahl)));
        }

        // ---- in ----

        internal static Datenbestand Lade(XDocument doc, Version version, FblVersion fbl, Datenbestand ziel)
        {
            var db = ziel ?? Datenbestand.Erzeuge(version);
            if (fbl is not null && db.Fbl is null)
                db.SetzeFbl(Fachbedeutungsliste.Erzeuge(fbl));
            var elemente = doc.Root.Elements().FirstOrDefault(e => e.Name.LocalName == "Objekte")?.Elements().ToList() ?? new();
            // All objects first, so that references to later ones resolve.
            var objekte = elemente.Select(e => (e, o: db.FuegeHinzu(Objektart.Gib(e.Name.LocalName, version)))).ToList();
            var ids = objekte.Where(x => x.e.Attribute(Gml + "id") is not null).ToDictionary(x => (string)x.e.Attribute(Gml + "id"), x => x.o);
            foreach (var (e, o) in objekte)
                Eigenschaften(e, o, ids, version);
            return db;
        }

        private static void Eigenschaften(XElement e, Fachobjekt objekt, Dictionary<string, Fachobjekt> ids, Version version)
        {
            foreach (var p in e.Elements())
            {
                var wert = Lies(p, ids, version);
                if (wert is not null)
                    objekt.FuegeHinzu(p.Name.LocalName, AnyType.Erzeuge(wert));
            }
        }

        private static object Lies(XElement p, Dictionary<string, Fachobjekt> ids, Version version)
        {
            if ((string)p.Attribute(XLink + "href") is { } href)
                return ids.GetValueOrDefault(href.TrimStart('#'));
            if (p.Elements().FirstOrDefault() is { } kind)
            {
                if (kind.Name.Namespace == Gml)
                    return Geometrie(kind);
                var art = Objektart.Gib(kind.Name.LocalName, version);
                var kennung = kind.Elements().FirstOrDefault(k => k.Name.LocalName == "Kennung")?.Value;
                if (art.IstSchluesseltabelle && kennung is not null && art.GibEintraege().Werte.Cast<Fachobjekt>().FirstOrDefault(k => k.Gib("Kennung").Gib_Text() == kennung) is { } eintrag)
                    return eintrag;
                var inline = new Fachobjekt(art);
                Eigenschaften(kind, inline, ids, version);
                return inline;
            }
            var text = p.Value;
            return ((string)p.Attribute(Xsi + "type"))?.Replace("xs:", "") switch
            {
                "int" => int.Parse(text, Inv),
                "double" => double.Parse(text, Inv),
                "float" => float.Parse(text, Inv),
                "boolean" => text == "true" || text == "1",
                "date" or "dateTime" => Datum.AusText(text),
                _ => text,
            };
        }

        private static Geometrie Geometrie(XElement g)
        {
            switch (g.Name.LocalName)
            {
                case "Point":
                    return Punkte(g.Element(Gml + "pos")).Single();
                case "LineString":
                    var linie = GeoLinie.Erzeuge();
                    foreach (var p in Punkte(g.Element(Gml + "posList")))
                        linie.FuegeHinzu(p);
                    return linie;
                case "Curve" when g.Descendants(Gml + "Arc").SingleOrDefault() is { } arc:
                    var drei = Punkte(arc.Element(Gml + "posList"));
                    var bogen = AnyType.Erzeuge(drei[0], true);
                    bogen.FuegeHinzu(drei[2]);
                    bogen.FuegeHinzu(drei[1]);
                    return GeoKreisbogen.Erzeuge(bogen);
                case "CompositeCurve":
                    var kette = GeoLinie.Erzeuge();
                    foreach (var m in g.Elements(Gml + "curveMember"))
                        kette.FuegeHinzu(AnyType.Erzeuge(Geometrie(m.Elements().Single())));
                    return kette;
                case "Polygon":
                    var flaeche = GeoFlaeche.Erzeuge();
                    foreach (var ring in g.Elements().Select(r => r.Element(Gml + "Ring")))
                        flaeche.FuegeHinzu((GeoPfad)Geometrie(ring.Element(Gml + "curveMember").Elements().Single()));
                    return flaeche;
                default:
                    throw new NotSupportedException($"The geometry gml:{g.Name.LocalName} is not read.");
            }
        }

        private static List<GeoPunkt> Punkte(XElement liste)
        {
            int dim = (int?)liste.Attribute("srsDimension") ?? 3;
            var z = liste.Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(s => double.Parse(s, Inv)).ToArray();
            return Enumerable.Range(0, z.Length / dim).Select(i => GeoPunkt.Erzeuge(dim == 3
                ? Koordinate.Erzeuge(z[i * 3], z[i * 3 + 1], z[i * 3 + 2]) : Koordinate.Erzeuge(z[i * 2], z[i * 2 + 1]))).ToList();
        }
    }
}
