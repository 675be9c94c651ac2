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

        /// <summary>Adds the values to those the property already has.</summary>
        public void FuegeHinzu(string name, AnyType wert)
        {
            if (!Eigenschaften.TryGetValue(name, out var vorhanden))
                Eigenschaften[name] = vorhanden = new AnyType { Mehrwertig = Objektart.IstMehrwertig(name) };
            vorhanden.Werte.AddRange(wert.Werte);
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
