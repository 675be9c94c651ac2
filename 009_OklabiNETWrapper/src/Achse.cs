/*
 * Describes an Achse for the store. Database.Add finds the object kind by this class name and
 * writes each property by kind: key-table strings by entry lookup, and references and set members
 * only when their targets were added earlier.
 */
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
	public class Achse : OkstraObject
    {
        /// <summary>
        /// KeyTable values are looked up by their text in the named table; a text with no matching
        /// entry is dropped without an error.
        /// </summary>
        [OkstraVersion(OklabiVersion.V2022_0)]
        [KeyTable("Bestandsstatus")]
        public string Bestandsstatus { get; set; }


        [OkstraVersion(OklabiVersion.V2022_0)]
        public string Bezeichnung { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        [KeyTable("Art_Achse")]
        public string Art_Achse { get; set; }


        [OkstraVersion(OklabiVersion.V2022_0)]
        public string Informationstext { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        [KeyTable("Netzfunktion_Achse")]
        public string Netzfunktion { get; set; }


        [OkstraVersion(OklabiVersion.V2022_0)]
        [KeyTable("Strassenkategorie_RAS_N_RIN")]
        public string Strassenkategorie { get; set; }


        [OkstraVersion(OklabiVersion.V2022_0)]
        public Trasse gehoert_zu_Trasse { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        public Deckenbuch hat_Deckenbuch { get; set; }

        /// <summary>
        /// The sets start empty rather than null, because reading calls the Add method on the
        /// instance already on the property.
        /// </summary>
        [OkstraVersion(OklabiVersion.V2022_0)]
        public HashSet<Achselement> hat_Achselement { get; set; } = new();

        [OkstraVersion(OklabiVersion.V2022_0)]
        public HashSet<Horizontlinie> hat_Horizontlinie { get; set; } = new();

        [OkstraVersion(OklabiVersion.V2022_0)]
        public HashSet<Gradiente> hat_Gradiente { get; set; } = new();

        [OkstraVersion(OklabiVersion.V2022_0)]
        public HashSet<Geschwindigkeitsband> hat_Geschwindigkeitsband { get; set; } = new();


        [OkstraVersion(OklabiVersion.V2022_0)]
        public HashSet<Querprofil> hat_Querprofil { get; set; } = new();
    }
}
