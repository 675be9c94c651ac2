/*
 * Base for the report writers. It holds the output path, the parcel sequence and three caption
 * strings passed in at construction, all read-only afterwards, and leaves the actual writing to a
 * subclass's CreateReport.
 */
using Grunderwerb.Geospatial.Data;

namespace Grunderwerb.Reports
{
    internal abstract class AbstractReporter
    {
        public abstract void CreateReport();

        public IEnumerable<Parcel> ParcelsFromDrawing { get; }

        public string Beschreibung1 { get; }
        public string Beschreibung2 { get; }
        public string BlattNr { get; }
        public string ReportPath { get; }

        public AbstractReporter(string reportPath, IEnumerable<Parcel> parcelsFromDrawing, string beschreibung1, string beschreibung2, string blattNr) 
        { 
            ReportPath = reportPath;
            ParcelsFromDrawing = parcelsFromDrawing;
            Beschreibung1 = beschreibung1;
            Beschreibung2 = beschreibung2;
            BlattNr= blattNr;
        }
    }
}
