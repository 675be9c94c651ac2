// Stand-in for Oklabi_NET.Fachobjekt: an OKSTRA object of an object kind, with named property values and an OID.
namespace Oklabi_NET
{
    public partial class Fachobjekt
    {
        private static ulong _letzteOid;
        internal readonly OrderedDictionary<string, AnyType> Eigenschaften = new();

        internal Fachobjekt(Objektart objektart)
        {
            Objektart = objektart;
            OID = Interlocked.Increment(ref _letzteOid);
        }

        internal Objektart Objektart { get; }

        public ulong OID { get; }

        public string GibObjektartname() => Objektart.Name;

        public bool HatEigenschaft(string name) => Eigenschaften.ContainsKey(name);

        public AnyType Gib(string name) =>
            Eigenschaften.TryGetValue(name, out var wert) ? wert : throw new ArgumentException($"{Objektart.Name} has no value for {name}.");

        /// <summary>Adds the values to those the property already has (a related object once, see Verknuepft).</summary>
        public void FuegeHinzu(string name, AnyType wert)
        {
            var vorhanden = Wert(name);
            foreach (var w in wert.Werte)
                if (!Verknuepft(name, vorhanden, w))
                    vorhanden.Werte.Add(w);
            vorhanden.Mehrwertig |= wert.Mehrwertig;
        }

        /// <summary>Replaces the property's values.</summary>
        public void Setze(string name, AnyType wert)
        {
            Eigenschaften.Remove(name);
            FuegeHinzu(name, wert);
        }
    }
}
