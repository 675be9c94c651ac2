/*
 * Holds three key-table codes, a name, one owning Querprofil and its QP_Punkt set.
 */
using System.Collections.Generic;
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public  class Profillinie :OkstraObject
    {
        [OkstraVersion]
        [KeyTable("Bestandsstatus")]
        public string Bestandsstatus { get; set; }
        [OkstraVersion]
        [KeyTable("Art_des_Horizonts")]
        public string Art_des_Horizonts { get; set; }
        [OkstraVersion]
        public string Bezeichnung { get; set; }
        [OkstraVersion]
        [KeyTable("Art_Profillinie")]
        public string Art_Profillinie { get; set; }
        [OkstraVersion]
        [KeyTable("Art_Profillinie_sonst")]
        public string Art_Profillinie_sonst { get; set; }
        [OkstraVersion]
        public Querprofil gehoert_zu_Querprofil { get; set; }
        /// <summary>
        /// The QP_Punkt set keeps no order, and nothing here adds this object to the Querprofil's
        /// hat_Profillinie set.
        /// </summary>
        [OkstraVersion]
        public HashSet<QP_Punkt> hat_QP_Punkt { get; set; } = new();

    }
}
