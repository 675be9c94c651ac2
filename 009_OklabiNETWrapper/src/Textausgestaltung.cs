/*
 * Describes text styling: sizes, font, a colour reference, a frame flag and alignment codes.
 * Key-table texts are looked up by entry and dropped when none matches, and the RGB_Farbe is
 * linked only if it was added first.
 */
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
	public class Textausgestaltung : OkstraObject
	{
        [OkstraVersion(OklabiVersion.V2022_0)]
        public double Breite { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        public double Hoehe { get; set; }

        /// <summary>
        /// Uses the same Einheit table as Symbol.Einheit.
        /// </summary>
        [OkstraVersion(OklabiVersion.V2022_0)]
        [KeyTable("Einheit")]
        public string Einheit { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        public string Schriftart { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        public double Schrifthoehe { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        public RGB_Farbe Schriftfarbe { get; set; }

        /// <summary>
        /// A bool is never null, so false is written even when the flag was never set.
        /// </summary>
        [OkstraVersion(OklabiVersion.V2022_0)]
        public bool Kasten { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        [KeyTable("Beschriftungsfahne")]
        public string Beschriftungsfahne { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        [KeyTable("vertikale_Ausrichtung")]
        public string vertikale_Ausrichtung { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        [KeyTable("horizontale_Ausrichtung")]
        public string horizontale_Ausrichtung { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        [KeyTable("Einfuegeposition")]
        public string Einfuegeposition { get; set; }
    }
}
