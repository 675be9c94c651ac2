/*
 * Builds the list of federal-state catalogues from CSV files in an "fbliste" folder beside the
 * executing assembly, and loads each catalogue's rows on demand. BundeslandHelper turns each file
 * name into a BundesLand holding a state name and a two-part version, and BundesLand rebuilds that
 * same file name from those parts. CSVDATA.ReadData later opens that file and fills the state's
 * four row lists, split by symbol kind. GetFachData looks rows up in those lists, so ReadData must
 * run on a state before GetFachData is called.
 */
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.Configuration.Attributes;
using System.IO;

using System.Reflection;
using System.Windows;


namespace OKSTRA.Model.OklabiHelper
{
    public class BundeslandHelper
    {
        /// <summary>
        /// Scans the folder for *.csv files and creates one state per file, in the order
        /// Directory.GetFiles returns them; no file content is read here.
        /// </summary>
        public static List<BundesLand> GetAllStates()
        {
            List<BundesLand> list = new List<BundesLand>();

            try {
                string[] source = Directory.GetFiles(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "fbliste"), "*.csv");

                foreach (string item in source) {
                    BundesLand state = ConvertTOBundesLand(item);
                    list.Add(state);
                }
            } catch (Exception ex) {
                // Any failure, such as a missing folder or one badly named file, shows a message
                // box and ends the scan. States parsed before the failure are still returned.
                ShowMessageBox(ex.Message + "\nGetAllStates");
            }

            return list;
        }

        internal static void ShowMessageBox(string message) => MessageBox.Show(message);

        /// <summary>
        /// Takes the part after the first '-' as "name-digits", for example "fb-Bayern-21.csv"
        /// becomes "Bayern-21", giving Name "Bayern", high 2 and low 1. A name without a second '-'
        /// throws, and GetAllStates catches that.
        /// </summary>
        private static BundesLand ConvertTOBundesLand(string FileName)
        {
            string fileLit = Path.GetFileNameWithoutExtension(FileName);


            string fileName = fileLit.Substring(fileLit.IndexOf('-') + 1);
            string Name = fileName.Remove(fileName.LastIndexOf('-'));
            string num = fileName.Substring(fileName.LastIndexOf('-') + 1);
            // Only the first two characters are read, so each version part is a single digit;
            // "fb-X-213" would give 2.1.
            int high = Convert.ToInt32(num.Substring(0, 1));
            int low = Convert.ToInt32(num.Substring(1, 1));
           
            return new BundesLand(Name, high, low);
        }

    }
    /// <summary>
    /// Holds one state catalogue. Name and ToString both give "State H.L", and FileName gives
    /// "fb-State-HL.csv", the pattern ConvertTOBundesLand parses.
    /// </summary>
    public class BundesLand
    {
        public const string SontigesName = "Sonstiges";
        public string Name { get; set; }
        public string StateName { get; set; }
        public int VersionHigh { get; set; }
        public int VersionLow { get; set; }
        public string FileName { get; set; }
        public List<CSVDATA> PointsData { get; set; }
        public List<CSVDATA> LineData { get; set; }
        public List<CSVDATA> TextData { get; set; }
        public List<CSVDATA> HatchData { get; set; }

        public BundesLand(string stateName, int VH, int VL)
        {
            this.StateName = stateName;
            VersionLow = VL;
            VersionHigh = VH;
            Name = StateName + " " + VersionHigh + "." + VersionLow;
            SetFileName();
        }

        /// <summary>
        /// Parses the "State H.L" form, for example "Bayern 2.1" gives StateName "Bayern", high 2
        /// and low 1. Errors are swallowed, so bad input leaves whichever properties were set
        /// before the exception.
        /// </summary>
        public BundesLand(string CustomProperty)
        {
            try {
                this.StateName = CustomProperty?[..CustomProperty.LastIndexOf(' ')] ?? "";
                string v = CustomProperty?[(CustomProperty.LastIndexOf(' ') + 1)..] ?? "";
                this.VersionLow = Convert.ToInt32(v?[2..] ?? "0");
                this.VersionHigh = Convert.ToInt32(v?[..1] ?? "0");
                Name = StateName + " " + VersionHigh + "." + VersionLow;
                SetFileName();
            } catch { }
        }


        /// <summary>
        /// Returns the first row in the list for the given kind whose Fachbedeutung matches.
        /// Otherwise it returns the row whose Bezeichnung is "Sonstiges", or null if there is
        /// neither.
        /// </summary>
        public CSVDATA GetFachData(string Fachbedeutung, FachDataType fachDataType)
        {
            CSVDATA sntgeData;
            switch (fachDataType)
            {
                case FachDataType.Point:
                   sntgeData = this.PointsData.Where(p => p.Fachbedeutung == Fachbedeutung).FirstOrDefault() 
                   ?? this.PointsData.FirstOrDefault(f => f.Bezeichnung == SontigesName);
                    break;
                case FachDataType.Line:
                    sntgeData = this.LineData.Where(p => p.Fachbedeutung == Fachbedeutung).FirstOrDefault() 
                    ?? this.LineData.FirstOrDefault(f => f.Bezeichnung == SontigesName);
                    break;
                case FachDataType.Hatch:
                    sntgeData = this.HatchData.Where(p => p.Fachbedeutung == Fachbedeutung).FirstOrDefault() 
                    ?? this.HatchData.FirstOrDefault(f => f.Bezeichnung == SontigesName);
                    break;
                case FachDataType.Text:
                    sntgeData = this.TextData.Where(p => p.Fachbedeutung == Fachbedeutung).FirstOrDefault() 
                    ?? this.TextData.FirstOrDefault(f => f.Bezeichnung == SontigesName);
                    break;
                // Any other enum value gets an empty row instead of null.
                default:
                    sntgeData = new CSVDATA();
                    break;
            }
            return sntgeData;
        }

        private void SetFileName()
        {
            this.FileName = "fb-" + StateName + "-" + VersionHigh.ToString() + VersionLow.ToString() + ".csv";
        }


        public override string ToString()
        {
            return StateName + " " + VersionHigh.ToString() + "." + VersionLow.ToString();
        }
    }

    /// <summary>
    /// Contains used information from Fachliste File.
    /// </summary>
    public class CSVDATA
    {
        [Name("Fachbedeutung")]
        public string Fachbedeutung { get; set; }
        [Name("Bezeichnung")]
        public string Bezeichnung { get; set; }
        [Name("Symbolart")]
        public string Symbolart { get; set; }

        public string Name { get; set; }
        /// <summary>
        /// Reads Fachliste csv File and stores used information into BundesLand.
        /// </summary>
        public static void ReadData(BundesLand State)
        {
            // Acts as a cache: once all four lists are set, the file is not read again.
            if (State.HatchData != null && State.PointsData != null && State.TextData != null && State.LineData != null) {
                return;
            }
            var config = new Configuration {
                HasHeaderRecord = true,
                Delimiter = ";"
            };

            string filePath = Path.Combine(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "fbliste"), State.FileName);

            // Diese Datei existiert nicht bzw.kann nicht gelesen werden.
            if (!File.Exists(filePath)) {           
                BundeslandHelper.ShowMessageBox("Unable to Find File: " + filePath);
                return;
            }

            List<CSVDATA> settingsData = new List<CSVDATA>();
            using (var streamReader = new StreamReader(filePath, System.Text.Encoding.GetEncoding("ISO-8859-1"))) {
                using (var csv = new CsvReader(streamReader, config)) {
                    csv.Read();
                    csv.ReadHeader();

                    string[] headers = csv.Context.HeaderRecord;
                    // Headers are found by substring, so a column such as "Fachbedeutung (neu)"
                    // still matches. If a header is missing, First throws, and nothing in this
                    // method catches it.
                    string FachHeader = headers.First(h => h.Contains("Fachbedeutung"));
                    string BezDatenHeader = headers.First(h => h.Contains("Bezeichnung"));
                    string SymbolartHeader = headers.First(h => h.Contains("Symbolart"));

                    while (csv.Read()) {

                        // A row whose fields can't be read is skipped, and reading goes on with
                        // the next row.
                        try {
                            CSVDATA data = new CSVDATA {
                                Fachbedeutung = csv.GetField(FachHeader),
                                Bezeichnung = csv.GetField(BezDatenHeader),
                                Symbolart = csv.GetField(SymbolartHeader)
                            };
                            data.Name = data.Bezeichnung + "; " + data.Fachbedeutung;
                            settingsData.Add(data);
                        } catch{}

                    }

                }
            }
            
            // Rows are split by an exact Symbolart value and each list is sorted by Bezeichnung.
            // Rows with any other Symbolart end up in no list.
            State.PointsData = settingsData.Where(d => d.Symbolart == "Punkt").ToList()
                .OrderBy(d => d.Bezeichnung).ToList();

            State.LineData = settingsData.Where(d => d.Symbolart == "Linie").ToList()
                .OrderBy(d => d.Bezeichnung).ToList();

            State.TextData = settingsData.Where(d => d.Symbolart == "Text").ToList()
                .OrderBy(d => d.Bezeichnung).ToList();

            State.HatchData = settingsData.Where(d => d.Symbolart == "Flaeche").ToList()
                .OrderBy(d => d.Bezeichnung).ToList();
        }

        /// <summary>
        /// Uses the same four Symbolart strings as ReadData, and any other value maps to Point.
        /// </summary>
        public FachDataType GetFachDataType()
        {
            if (this.Symbolart == "Punkt") {
                return FachDataType.Point;
            } else if (this.Symbolart == "Linie") {
                return FachDataType.Line;
            } else if (this.Symbolart == "Text") {
                return FachDataType.Text;
            } else if (this.Symbolart == "Flaeche") {
                return FachDataType.Hatch;
            }
            return FachDataType.Point;
        }

        public override string ToString()
        {
            return Bezeichnung + "; "  + Fachbedeutung;
        }

        /// <summary>
        /// Two rows count as equal when their Fachbedeutung matches, whatever their Bezeichnung.
        /// </summary>
        public override bool Equals(object? obj)
        {

            if (obj == null) {
                return false;
            }

            if (!(obj is CSVDATA)) {
                return false;
            }

            return (Fachbedeutung == ((CSVDATA)obj).Fachbedeutung);
        }

        public override int GetHashCode()
        {
            return this.Fachbedeutung.GetHashCode() ^ Bezeichnung.GetHashCode();
        }
    }
}
