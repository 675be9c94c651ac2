/*
 * Holds a Schluessel string and the Flurstueck set that Flurstueck.in_Gemarkung fills on
 * assignment.
 */
using System.Collections.Generic;
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public  class Gemarkung :OkstraObject
    {
        [OkstraVersion]
        public string Schluessel { get; set; }
        [OkstraVersion]
        public HashSet<Flurstueck> hat_Flurstuecke { get; set; } = new();

    }
}
