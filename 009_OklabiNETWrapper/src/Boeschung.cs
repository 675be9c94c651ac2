/*
 * Holds two key-table codes and the hat_Unterkante and hat_Oberkante sets of
 * Boeschungskantenabschnitt, which start empty and are filled from outside.
 */
using System.Collections.Generic;
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public  class Boeschung :OkstraObject
    {
        [OkstraVersion]
        [KeyTable("Art_Boeschung")]
        public string Art_Boeschung { get; set; }
        [OkstraVersion]
        [KeyTable("Bestandsstatus")]
        public string Bestandsstatus { get; set; }
        /// <summary>
        /// These sets mirror ist_Unterkante_zu and ist_Oberkante_zu on Boeschungskantenabschnitt,
        /// but no setter here keeps the two sides in step.
        /// </summary>
        [OkstraVersion]
        public HashSet<Boeschungskantenabschnitt> hat_Unterkante { get; set; } = new();
        [OkstraVersion]
        public HashSet<Boeschungskantenabschnitt> hat_Oberkante { get; set; } = new();

    }
}
