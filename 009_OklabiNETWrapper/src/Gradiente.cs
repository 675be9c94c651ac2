/*
 * Holds descriptive strings, two key-table codes, one owning Achse and its Grad_Koor set.
 */
using System.Collections.Generic;
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public  class Gradiente :OkstraObject
    {
        [OkstraVersion]
        [KeyTable("Bestandsstatus")]
        public string Bestandsstatus { get; set; }
        [OkstraVersion]
        public string Bezeichnung { get; set; }
        [OkstraVersion]
        public string Informationstext { get; set; }
        [OkstraVersion]
        [KeyTable("Art_Gradiente")]
        public string Art_Gradiente { get; set; }
        [OkstraVersion]
        public Achse gehoert_zu_Achse { get; set; }
        /// <summary>
        /// A HashSet keeps no order, so any order among Grad_Koor entries must come from their own
        /// data.
        /// </summary>
        [OkstraVersion]
        public HashSet<Grad_Koor> hat_Grad_Koor { get; set; } = new();

    }
}
