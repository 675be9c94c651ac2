/*
 * Holds a name, an int key and the Nutzungsartteilflaeche set that each such object's
 * hat_Nutzungsart setter fills.
 */
using System.Collections.Generic;
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public  class Nutzungsart :OkstraObject
    {
        [OkstraVersion]
        public string Bezeichnung { get; set; }
        [OkstraVersion]
        public int Nutzungsartschluessel_ALK { get; set; }
        [OkstraVersion]
        public HashSet<Nutzungsartteilflaeche> von_Nutzungsartflaeche_Basis { get; set; } = new();

    }
}
