/*
 * Public entry point. It lets ReporterFactory pick a writer from the file extension and runs that
 * writer's CreateReport at once.
 */
using Grunderwerb.Geospatial.Data;

namespace Grunderwerb.Reports
{
    public class GrunderwerbReport
    {
        public void CreateReport(string reportPath, IEnumerable<Parcel> parcelsFromDrawing, string Beschreibung1, string Beschreibung2, string BlattNr)
        {
            ReporterFactory.CreateReporter(reportPath, parcelsFromDrawing, Beschreibung1, Beschreibung2, BlattNr).CreateReport();
        }
    }
}
