/*
 * Holds descriptive strings, two key-table codes, one owning Achse and its Hor_Koor set.
 */
using System.Collections.Generic;
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public  class Horizontlinie :OkstraObject
    {
        [OkstraVersion]
        [KeyTable("Bestandsstatus")]
        public string Bestandsstatus { get; set; }
        [OkstraVersion]
        public string Bezeichnung { get; set; }
        [OkstraVersion]
        public string Informationstext { get; set; }
        [OkstraVersion]
        [KeyTable("Art_Horizontlinie")]
        public string Art_Horizontlinie { get; set; }
        [OkstraVersion]
        public Achse gehoert_zu_Achse { get; set; }
        /// <summary>
        /// A HashSet keeps no order, so any order among Hor_Koor entries must come from their own
        /// data.
        /// </summary>
        [OkstraVersion]
        public HashSet<Hor_Koor> hat_Hor_Koor { get; set; } = new();

    }
}
