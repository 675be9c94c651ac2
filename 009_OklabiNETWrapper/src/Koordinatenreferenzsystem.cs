/*
 * Holds the 2D, 3D and height systems as key-table texts; Add looks each one up in its own table
 * and drops it when no entry matches.
 */
namespace Oklabi.NET.Wrapper
{
	public class Koordinatenreferenzsystem : OkstraObject
    {
        [OkstraVersion(OklabiVersion.V2022_0)]
        [KeyTable("Koordinatenreferenzsystem_2D")]
        public string System_2D { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        [KeyTable("Koordinatenreferenzsystem_3D")]
        public string System_3D { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        [KeyTable("Koordinatenreferenzsystem_Hoehe")]
        public string System_Hoehe { get; set; }
    }
}
