/*
 * A station and height pair; both doubles are never null, so unset ones are written as 0.
 */
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
	public class Hor_Koor : OkstraObject
	{
        [OkstraVersion(OklabiVersion.V2022_0)]
        public double Station { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        public double Hoehe { get; set; }
    }
}
