/*
 * Holds a point geometry and two Achselement sets named for beginning and ending; each bare
 * OkstraVersion attribute admits every version.
 */
using System.Collections.Generic;
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public  class Achshauptpunkt :OkstraObject
    {
        [OkstraVersion]
        public GeoPunkt Punktgeometrie { get; set; }
        [OkstraVersion]
        public HashSet<Achselement> Beginn_von_Achselement { get; set; } = new();
        [OkstraVersion]
        public HashSet<Achselement> Ende_von_Achselement { get; set; } = new();

    }
}
