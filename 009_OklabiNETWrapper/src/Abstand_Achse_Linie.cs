/*
 * Holds a line geometry and a BR_Punkt reference, which Database.Add writes only if that point was
 * added first.
 */
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
	public class Abstand_Achse_Linie:OkstraObject
	{
        [OkstraVersion(OklabiVersion.V2022_0)]
        public GeoLinie Liniengeometrie { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        public BR_Punkt hat_Abstand_Achse_Linie { get; set; }
    }
}
