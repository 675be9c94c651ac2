/*
 * Holds a key-table code, a set of V_Koor objects and, unlike Gradiente, a set of Achse objects
 * rather than a single one.
 */
using System.Collections.Generic;
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public  class Geschwindigkeitsband :OkstraObject
    {
        [OkstraVersion]
        [KeyTable("Art_Geschwindigkeitsband")]
        public string Art_Geschwindigkeitsband { get; set; }
        [OkstraVersion]
        public HashSet<V_Koor> hat_V_Koor { get; set; } = new();
        [OkstraVersion]
        public HashSet<Achse> von_Achse { get; set; } = new();

    }
}
