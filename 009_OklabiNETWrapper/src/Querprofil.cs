/*
 * Holds one station value, one Achse and the Profillinie set, which is filled from outside.
 */
using System.Collections.Generic;
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public  class Querprofil :OkstraObject
    {
        [OkstraVersion]
        public double Station { get; set; }
        [OkstraVersion]
        public Achse gehoert_zu_Achse { get; set; }
        [OkstraVersion]
        public HashSet<Profillinie> hat_Profillinie { get; set; } = new();

    }
}
