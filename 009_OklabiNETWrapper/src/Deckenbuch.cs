/*
 * Holds two station values, one Achse and a set of Spur objects.
 */
using System.Collections.Generic;
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public  class Deckenbuch :OkstraObject
    {
        /// <summary>
        /// Station_1 and Station_2 are independent doubles; nothing here orders them or checks
        /// their range.
        /// </summary>
        [OkstraVersion]
        public double Station_1 { get; set; }
        [OkstraVersion]
        public double Station_2 { get; set; }
        [OkstraVersion]
        public Achse gehoert_zu_Achse { get; set; }
        [OkstraVersion]
        public HashSet<Spur> hat_verallg_Spur { get; set; } = new();

    }
}
