// Stand-in for AutoCAD's drawing properties (DatabaseSummaryInfo, DatabaseSummaryInfoBuilder,
// Database.SummaryInfo): the custom properties, kept as text pairs in the Xrecord "DWGPROPS" of the
// named objects dictionary, so that they are saved with the drawing.
using System.Collections;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial struct DatabaseSummaryInfo
    {
        /// <summary>
        /// Only custom properties are kept here; AutoCAD's DatabaseSummaryInfo also carries the
        /// title, subject, author, keywords and the other standard drawing properties, none of
        /// which exist in this struct.
        /// </summary>
        internal IReadOnlyList<KeyValuePair<string, string>> Custom { get; init; }

        public IDictionaryEnumerator CustomProperties
        {
            get
            {
                var table = new Hashtable();
                foreach (var kv in Custom ?? new List<KeyValuePair<string, string>>()) table[kv.Key] = kv.Value;
                return table.GetEnumerator();
            }
        }
    }

    public partial class DatabaseSummaryInfoBuilder
    {
        public DatabaseSummaryInfoBuilder(DatabaseSummaryInfo info)
        {
            foreach (var kv in info.Custom ?? new List<KeyValuePair<string, string>>()) CustomPropertyTable[kv.Key] = kv.Value;
        }

        public IDictionary CustomPropertyTable { get; } = new Hashtable();

        public DatabaseSummaryInfo ToDatabaseSummaryInfo() => new DatabaseSummaryInfo
        {
            Custom = CustomPropertyTable.Cast<DictionaryEntry>().Select(e => new KeyValuePair<string, string>((string)e.Key, e.Value?.ToString())).OrderBy(kv => kv.Key).ToList(),
        };
    }

    public partial class Database
    {
        private const string SummaryInfoKey = "DWGPROPS";

        public DatabaseSummaryInfo SummaryInfo
        {
            get
            {
                var named = (DBDictionary)NamedObjectsDictionaryId.Target;
                var data = named.Contains(SummaryInfoKey) ? ((Xrecord)named.GetAt(SummaryInfoKey).Target).Data : null;
                var values = data?.AsArray() ?? new TypedValue[0];
                var custom = new List<KeyValuePair<string, string>>();
                for (int i = 0; i + 1 < values.Length; i += 2) custom.Add(new KeyValuePair<string, string>((string)values[i].Value, (string)values[i + 1].Value));
                return new DatabaseSummaryInfo { Custom = custom };
            }
            set
            {
                var named = (DBDictionary)NamedObjectsDictionaryId.Target;
                var data = new ResultBuffer((value.Custom ?? new List<KeyValuePair<string, string>>())
                    .SelectMany(kv => new[] { new TypedValue((int)DxfCode.Text, kv.Key), new TypedValue((int)DxfCode.Text, kv.Value ?? "") }).ToArray());
                if (named.Contains(SummaryInfoKey))
                {
                    var record = (Xrecord)named.GetAt(SummaryInfoKey).Target;
                    TransactionManager.TopTransaction?.Snapshot(record);
                    record.Data = data;
                }
                else
                    named.SetAt(SummaryInfoKey, new Xrecord { Data = data });
            }
        }
    }
}
