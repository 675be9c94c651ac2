/*
 * Holds a station value and a second Achse; Database.Add writes that reference only when the Achse
 * was added to the Database earlier.
 */
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
	public class Abstand_Achse_Achse : OkstraObject
	{
        [OkstraVersion(OklabiVersion.V2022_0)]
        public double Station_zw_Achse { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        public Achse hat_zweite_Achse { get; set; }

    }
}
