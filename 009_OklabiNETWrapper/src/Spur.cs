/*
 * Holds a name, an int number, a key-table code and one reference each to a Deckenbuch,
 * Querneigungsband and Breitenband.
 */
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public  class Spur :OkstraObject
    {
        [OkstraVersion]
        public string Bezeichnung { get; set; }
        [OkstraVersion]
        public int Spurnummer { get; set; }
        [OkstraVersion]
        [KeyTable("Art_verallg_Spur")]
        public string Art_verallg_Spur { get; set; }
        /// <summary>
        /// These references are plain properties and are not added to Deckenbuch.hat_verallg_Spur.
        /// </summary>
        [OkstraVersion]
        public Deckenbuch von_Deckenbuch { get; set; }
        [OkstraVersion]
        public Querneigungsband hat_Querneigungsband { get; set; }
        [OkstraVersion]
        public Breitenband hat_Breitenband { get; set; }

    }
}
