/*
 * Describes an address: the three texts are plain values, and Land is a reference that
 * Database.Add writes only if that Land object was added first.
 */
namespace Oklabi.NET.Wrapper
{
    public class Adressdaten:OkstraObject
    {
        [OkstraVersion(OklabiVersion.V2022_0)]
        public Land Land { get; set; }
        [OkstraVersion(OklabiVersion.V2022_0)]
        public string Ort { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        public string Postleitzahl { get; set; }
        [OkstraVersion(OklabiVersion.V2022_0)]
        public string Strasse { get; set; }
    }
}
