/*
 * Loads an XML file into a Datenbestand and turns it into wrapper objects. Read calls
 * GetDatenbestand, which opens the file, records the FBL and OKSTRA versions in BundesLand and
 * OkVersion, and checks the version against the given bounds. It then loads the data, and Read
 * hands the result to Database for conversion. The loaded state stays in the properties until
 * DisposeOkstraService destroys it.
 */
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public class ImportService
    {
        /// <summary>
        /// Starts as an empty Datenbestand and is replaced on each Read.
        /// </summary>
        public Datenbestand Datenbestand { get; set; }
        public Oklabi_NET.Version OkVersion { get; set; }
        /// <summary>
        /// Set while reading to the Bundesland, a space and major.minor of the FBL version, for
        /// example major 3 and minor 1 give "&lt;Bundesland&gt; 3.1".
        /// </summary>
        public string BundesLand { get; set; }

        public ImportService()
        {
            Datenbestand = new Datenbestand();
            OkVersion = new Oklabi_NET.Version();
        }

        /// <summary>
        /// Read and the objects as c# objects
        /// </summary>
        public HashSet<OkstraObject> Read(FileInfo importFile,string MinVersion,string MaxVersion)
        {
            try
            {
                // Throws VersionIsNotAllowed for a version outside the bounds; a null result makes
                // Read return an empty set.
                Datenbestand = GetDatenbestand(importFile, MinVersion, MaxVersion);
                if (Datenbestand != null)
                {
                    var db = new Database(Datenbestand);
                    return db.ReadOkstraObjects();
                }
                return new();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private Datenbestand? GetDatenbestand(FileInfo importFile, string MinVersion, string MaxVersion)
        {
            // The bounds go in the attribute's (max, min) order; a null bound leaves that side
            // open.
            var okstraAttributes = new OkstraVersionAttribute(MaxVersion, MinVersion);
            Datenbestand? DB = null;
            using (var dateiEingabe = new InputData(importFile.FullName))
            using (var xmlInputConverter = new XMLInputConverter(dateiEingabe))
            {
                var fblVersion = xmlInputConverter.OkstraConveter.GibFblVersion();
                BundesLand = fblVersion.GibBundesland() + " " + fblVersion.GibHauptversion() + "." + fblVersion.GibUnterversion();

                var version = xmlInputConverter.OkstraConveter.GibVersion();
                var versionText = version.GibText();
                OkVersion = OkstraVersion.Parse(versionText);

                if (okstraAttributes.IsAllowedVersion(OkVersion))
                {
                    var schemaLocation =
                        version.GibFachdatenmodell().GibEigenschaft(eModelleigenschaft.SCHEMA_LOCATION, version);

                    // The schema location is set only when it names an existing file. The value is
                    // the target namespace, a space and the path with spaces encoded as %20,
                    // because whitespace separates the two parts.
                    if (File.Exists(schemaLocation))
                    {
                        var schema = version.GibFachdatenmodell()
                                           .GibEigenschaft(eModelleigenschaft.TARGET_NAMESPACE_ENCODING, version) +
                                       " " + schemaLocation.Replace(" ", "%20");

                        xmlInputConverter.OkstraConveter.SetzeSchemaLocation(schema);
                    }

                    // Loading happens inside the using blocks, before the converter and the input
                    // are disposed.
                    DB = xmlInputConverter.OkstraConveter.Lade(null);
                }
                else
                {
                    throw new VersionIsNotAllowed(
                        $"The version {versionText} is not allowed \n MaxVersion : {MaxVersion} \n MinVersion : {MinVersion} ");
                }
            }

            return DB;
        }

        public void DisposeOkstraService()
        {
            try
            {
                // Any exception is swallowed, so a failure in OkVersion.Vernichte also skips
                // Datenbestand.Vernichte; call this only once the loaded data is no longer needed.
                OkVersion.Vernichte();
                Datenbestand.Vernichte();
            }
            catch
            {
            }
        }
    }
}
