/*
 * Links one Spur to the set of BR_Punkt objects it holds.
 */
using System.Collections.Generic;
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public  class Breitenband :OkstraObject
    {
        [OkstraVersion]
        public Spur von_Spur { get; set; }
        [OkstraVersion]
        public HashSet<BR_Punkt> hat_BR_Punkt { get; set; } = new();

    }
}
