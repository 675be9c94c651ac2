// Stand-in for the Oklabi_NET object store keeping both sides of a relation: an object added to a relation gets
// this one on the relation back (Daten/Relationen.csv), whether a program fills the store or a file is read.
namespace Oklabi_NET
{
    public partial class Fachobjekt
    {
        /// <summary>The property's value, new and empty if it has none yet.</summary>
        private AnyType Wert(string name)
        {
            if (!Eigenschaften.TryGetValue(name, out var wert))
                Eigenschaften[name] = wert = new AnyType { Mehrwertig = Objektart.IstMehrwertig(name) };
            return wert;
        }

        /// <summary>
        /// Adds a related object once, and this one to its relation back; false for a value that is not related
        /// so. Both sides hold the same pairs, so the shorter one tells whether the pair is there.
        /// </summary>
        private bool Verknuepft(string relation, AnyType vorhanden, object wert)
        {
            if (wert is not Fachobjekt ziel || Objektart.Gegenrelation(relation, ziel.Objektart) is not { } zurueck)
                return false;
            var rueck = ziel.Wert(zurueck);
            if (!(rueck.Werte.Count < vorhanden.Werte.Count ? rueck.Werte.Contains(this) : vorhanden.Werte.Contains(ziel)))
            {
                vorhanden.Werte.Add(ziel);
                rueck.Werte.Add(this);
            }
            return true;
        }
    }
}
