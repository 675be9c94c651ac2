/*
 * Describes a gradient point with station and height, plus an Ausrundung reference that is written
 * only when that object was added first.
 */
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
	public class Grad_Koor : OkstraObject
	{
        [OkstraVersion(OklabiVersion.V2022_0)]
        public double Station { get; set; }

		[OkstraVersion(OklabiVersion.V2022_0)]
		public double Hoehe { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        public Ausrundung hat_Ausrundung { get; set; }
    }
}
