/*
 * Describes a country; LandName is written and read under the store name Land through OkstraName.
 */
namespace Oklabi.NET.Wrapper
{
    public class Land:OkstraObject
    {
        [OkstraVersion(OklabiVersion.V2022_0)]
        [OkstraName("Land")]
        public string LandName { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        public string postalischer_Code { get; set; }
    }
}
