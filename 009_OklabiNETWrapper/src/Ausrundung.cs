/*
 * Describes a rounding with one crest radius, a double that Add's null check never skips.
 */
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
	public class Ausrundung : OkstraObject
	{
        [OkstraVersion(OklabiVersion.V2022_0)]
        public double Scheitelradius { get; set; }
    }
}
