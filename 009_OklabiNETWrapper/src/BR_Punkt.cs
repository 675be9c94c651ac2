/*
 * Describes a point with distance, station, an optional calculation code and links to the two
 * distance objects, each written only if added first.
 */
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
	public class BR_Punkt:OkstraObject
	{
		[OkstraVersion(OklabiVersion.V2022_0)]
		public double Abstand { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        public double Station { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        [KeyTable("Bedeutung_Berechnung")]
        public string? Berechnung { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        public Abstand_Achse_Linie hat_Abstand_Achse_Linie { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        public Abstand_Achse_Achse hat_Abstand_Achse_Achse { get; set; }
    }
}
