// Stand-in for Oklabi_NET.XMLEingabeKonverter: reads an OKSTRA XML file (see OkstraXml): its version, its feature
// list version and its objects.
using System.Xml.Linq;

namespace Oklabi_NET
{
    public partial class XMLEingabeKonverter
    {
        private XDocument _dokument;

        public static XMLEingabeKonverter Erzeuge(DateiEingabe eingabe) => new() { _dokument = XDocument.Load(eingabe.Pfad) };

        private XElement Metadaten => _dokument.Root.Elements().FirstOrDefault(e => e.Name.LocalName == "metadata");

        /// <summary>The version the file names; without one, 0.000.</summary>
        public Version GibVersion()
        {
            var text = Metadaten?.Elements().FirstOrDefault(e => e.Name.LocalName == "Version")?.Value ?? "0.0";
            var teile = text.Split('.');
            return Version.Erzeuge(int.Parse(teile[0]), int.Parse(teile[1]));
        }

        /// <summary>The feature list version the file names; without one, an empty one (0.0, no state).</summary>
        public FblVersion GibFblVersion()
        {
            var fbl = Metadaten?.Elements().FirstOrDefault(e => e.Name.LocalName == "Fachbedeutungsliste");
            return fbl is null ? FblVersion.Erzeuge(0, 0, "")
                : FblVersion.Erzeuge((int)fbl.Attribute("Hauptversion"), (int)fbl.Attribute("Unterversion"), (string)fbl.Attribute("Bundesland"));
        }

        public void SetzeSchemaLocation(string schemaLocation) =>
            _dokument.Root.SetAttributeValue(OkstraXml.Xsi + "schemaLocation", schemaLocation);

        /// <summary>Loads the file's objects into the given store, or into a new one of the file's version.</summary>
        public Datenbestand Lade(Datenbestand ziel) => OkstraXml.Lade(_dokument, GibVersion(), GibFblVersion(), ziel);

        public void Vernichte() { }
    }
}
