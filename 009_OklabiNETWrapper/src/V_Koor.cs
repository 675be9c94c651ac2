/*
 * A station and speed pair; both doubles are never null, so unset ones are written as 0.
 */
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public class V_Koor : OkstraObject
    {
        [OkstraVersion(OklabiVersion.V2022_0)]
        public double Station { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        public double Geschwindigkeit { get; set; }
    }
}
