/*
 * Writes a Datenbestand to an XML file: Write opens a file output, wraps it in an XML converter,
 * applies each metadata pair, unloads the data, then destroys the converter before closing and
 * destroying the output.
 */
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public class ExportService
    {
        public ExportService(Datenbestand datenbestand)
        {
            Datenbestand = datenbestand;
        }

        public Datenbestand Datenbestand { get; }

        public void Write(FileInfo exportFile, Dictionary<eMetadaten, string> metadata)
        {
            var ausgabe = DateiAusgabe.Erzeuge(exportFile.FullName);
            var konverter = XMLAusgabeKonverter.Erzeuge(ausgabe);

            foreach (var meta in metadata)
                konverter.SetzeMetadaten(meta.Key, meta.Value);

            konverter.Entlade(Datenbestand);
            konverter.Vernichte();
            ausgabe.Schliesse();

            ausgabe.Vernichte();
        }
    }
}
