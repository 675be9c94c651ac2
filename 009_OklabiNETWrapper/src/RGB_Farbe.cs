/*
 * A colour as three ints, one per channel; as value types they are never null, so unset ones are
 * written as 0.
 */
namespace Oklabi.NET.Wrapper
{
	public class RGB_Farbe:OkstraObject
    {
        [OkstraVersion(OklabiVersion.V2022_0)]
        public int Farbwert_rot { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        public int Farbwert_gruen { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        public int Farbwert_blau { get; set; }
    }
}
