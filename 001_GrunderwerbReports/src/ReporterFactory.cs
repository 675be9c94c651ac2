/*
 * Chooses the report writer from the path's extension. Only ".html" yields an HtmlReporter; any
 * other extension throws NotSupportedException, so no file is created.
 */
using Grunderwerb.Geospatial.Data;

namespace Grunderwerb.Reports
{
    internal static class ReporterFactory
    {
        public static AbstractReporter CreateReporter(string reportPath, IEnumerable<Parcel> parcelsFromDrawing, string Beschreibung1, string Beschreibung2, string BlattNr)
        {
            // The comparison is ordinal and case-sensitive, so a path ending in ".HTML" or ".htm"
            // throws.
            if (Path.GetExtension(reportPath) == ".html")
            {
                return new HtmlReporter(reportPath, parcelsFromDrawing, Beschreibung1, Beschreibung2, BlattNr);
            }
            else
            {
                throw new NotSupportedException("Filetype not supported");
            }
        }
    }
}
