/*
 * Holds a name, a text, a coordinate reference system and the set of Achse objects it contains.
 */
using System.Collections.Generic;
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public  class Trasse :OkstraObject
    {
        [OkstraVersion]
        public string Bezeichnung { get; set; }
        [OkstraVersion]
        public string Informationstext { get; set; }
        [OkstraVersion]
        public Koordinatenreferenzsystem Koordinatenreferenzsystem { get; set; }
        [OkstraVersion]
        public HashSet<Achse> hat_Achse { get; set; } = new();

    }
}
