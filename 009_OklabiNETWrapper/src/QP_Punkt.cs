/*
 * A named point with Abstand_zur_Achse and Hoehe, doubles that Add's null check never skips.
 */
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
	public class QP_Punkt : OkstraObject
	{
        [OkstraVersion(OklabiVersion.V2022_0)]
        public string Bezeichnung { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        public double Abstand_zur_Achse { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        public double Hoehe { get; set; }
    }
}
