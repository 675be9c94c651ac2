/*
 * Holds point, line, area and volume geometry side by side; Database.Add skips each one that is
 * null.
 */
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public class Multigeometrie : OkstraObject
    {
        [OkstraVersion(OklabiVersion.V2022_0)]
        public GeoPunkt Punktgeometrie { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        public GeoLinie Liniengeometrie { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        public GeoFlaeche Flaechengeometrie { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        public GeoVolumen Volumengeometrie { get; set; }
    }
}
