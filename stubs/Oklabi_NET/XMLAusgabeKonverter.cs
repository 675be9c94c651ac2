// Stand-in for Oklabi_NET.XMLAusgabeKonverter: writes a store as OKSTRA XML (see OkstraXml) with its metadata.
namespace Oklabi_NET
{
    public partial class XMLAusgabeKonverter
    {
        private DateiAusgabe _ausgabe;
        private readonly Dictionary<eMetadaten, string> _metadaten = new();

        public static XMLAusgabeKonverter Erzeuge(DateiAusgabe ausgabe) => new() { _ausgabe = ausgabe };

        public void SetzeMetadaten(eMetadaten art, string wert) => _metadaten[art] = wert;

        public void Entlade(Datenbestand datenbestand) => OkstraXml.Dokument(datenbestand, _metadaten).Save(_ausgabe.Strom);

        public void Vernichte() { }
    }
}
