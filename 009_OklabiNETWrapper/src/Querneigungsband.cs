/*
 * Links one Spur to the set of QN_Punkt objects it holds.
 */
using System.Collections.Generic;
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public  class Querneigungsband :OkstraObject
    {
        [OkstraVersion]
        public Spur von_Spur { get; set; }
        [OkstraVersion]
        public HashSet<QN_Punkt> hat_QN_Punkt { get; set; } = new();

    }
}
