// Stand-in for Oklabi_NET.Umgebung: the library environment; the precision rounds the numbers written to OKSTRA XML.
namespace Oklabi_NET
{
    public static partial class Umgebung
    {
        private static readonly Dictionary<eEinstellung, double> Einstellungen = new();

        public static void SetzeEinstellung(eEinstellung einstellung, double wert) => Einstellungen[einstellung] = wert;

        /// <summary>Decimal places for a precision such as 1E-06 (6); null while none is set.</summary>
        internal static int? GibNachkommastellen() =>
            Einstellungen.TryGetValue(eEinstellung.Praezision, out var p) && p > 0 ? (int)Math.Max(0, Math.Round(-Math.Log10(p))) : null;
    }
}
