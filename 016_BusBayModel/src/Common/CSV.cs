using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

using CsvHelper;

namespace BusBay.Model.Common
{
    /// <summary>
    /// The bay catalogue: the file BusBays.csv in the given folder, one bay type a row with the columns
    /// Name;R1;R2;R3;R4;a;l;b;t (metres, decimal point).
    /// </summary>
    public static class CSV
    {
        public const string FileName = "BusBays.csv";

        public static List<BayDefination> GetBusBays(string folder)
        {
            using (var reader = new StreamReader(Path.Combine(folder, FileName)))
            using (var csv = new CsvReader(reader))
            {
                csv.Configuration.Delimiter = ";";
                csv.Configuration.CultureInfo = CultureInfo.InvariantCulture;
                return csv.GetRecords<BayDefination>().ToList();
            }
        }

        /// <summary>The catalogue with the given (stored) bay in it: put first where no bay of the catalogue equals it.</summary>
        public static List<BayDefination> GetBusBays(BayDefination bay, string folder)
        {
            var bays = GetBusBays(folder);
            if (!bays.Contains(bay))
            {
                bays.Insert(0, bay);
            }
            return bays;
        }
    }
}
