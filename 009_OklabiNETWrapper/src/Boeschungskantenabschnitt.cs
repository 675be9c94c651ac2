/*
 * Holds a line geometry, an undeutlich code and the two Boeschung sets that mirror the edge sets
 * on Boeschung.
 */
using System.Collections.Generic;
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public  class Boeschungskantenabschnitt :OkstraObject
    {
        [OkstraVersion]
        public GeoLinie Liniengeometrie { get; set; }
        /// <summary>
        /// undeutlich is a string code from the Dreiwertige_Logik key table rather than a bool.
        /// </summary>
        [OkstraVersion]
        [KeyTable("Dreiwertige_Logik")]
        public string undeutlich { get; set; }
        [OkstraVersion]
        public HashSet<Boeschung> ist_Unterkante_zu { get; set; } = new();
        [OkstraVersion]
        public HashSet<Boeschung> ist_Oberkante_zu { get; set; } = new();

    }
}
