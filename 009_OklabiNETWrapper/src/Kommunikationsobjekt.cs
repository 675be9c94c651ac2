/*
 * Holds a geometry, descriptive strings, two Datum values and a set of linked objects of any
 * wrapper type.
 */
using System.Collections.Generic;
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public  class Kommunikationsobjekt :OkstraObject
    {
        [OkstraVersion]
        public Multigeometrie Multigeometrie { get; set; }
        [OkstraVersion]
        public string Beschreibung { get; set; }
        [OkstraVersion]
        public string Art_des_betroffenen_Objekts { get; set; }
        [OkstraVersion]
        public Datum Datum { get; set; }
        [OkstraVersion]
        public string Sachbearbeiter { get; set; }
        [OkstraVersion]
        public string Status { get; set; }
        /// <summary>
        /// Uhrzeit uses the Datum type, the same as the Datum property.
        /// </summary>
        [OkstraVersion]
        public Datum Uhrzeit { get; set; }
        /// <summary>
        /// Typed as the abstract base, so the set can hold objects of any class derived from
        /// OkstraObject.
        /// </summary>
        [OkstraVersion]
        public HashSet<OkstraObject> zu_OKSTRA_Objekt { get; set; } = new();

    }
}
