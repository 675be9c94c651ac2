// Stand-in for Oklabi_NET.Datum: an OKSTRA date, optionally with time of day (held as given, 0-0-0 included).
using System.Globalization;

namespace Oklabi_NET
{
    public partial class Datum
    {
        private int[] _teile;
        private bool _mitZeit;

        public static Datum Erzeuge(int jahr, int monat, int tag) => new() { _teile = new[] { jahr, monat, tag, 0, 0, 0, 0 } };

        public static Datum Erzeuge(int jahr, int monat, int tag, int stunde, int minute, int sekunde, int millisekunde) =>
            new() { _teile = new[] { jahr, monat, tag, stunde, minute, sekunde, millisekunde }, _mitZeit = true };

        public bool IstGleich(Datum anderes) => anderes is not null && _mitZeit == anderes._mitZeit && _teile.SequenceEqual(anderes._teile);

        /// <summary>xs:date or xs:dateTime text.</summary>
        internal string Text => $"{_teile[0]:0000}-{_teile[1]:00}-{_teile[2]:00}" +
            (_mitZeit ? $"T{_teile[3]:00}:{_teile[4]:00}:{_teile[5]:00}.{_teile[6]:000}" : "");

        internal static Datum AusText(string text)
        {
            var t = text.Split('-', 'T', ':', '.').Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return t.Length >= 7 ? Erzeuge(t[0], t[1], t[2], t[3], t[4], t[5], t[6]) : Erzeuge(t[0], t[1], t[2]);
        }
    }
}
