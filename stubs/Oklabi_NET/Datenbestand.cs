// Stand-in for Oklabi_NET.Datenbestand: the object store of one OKSTRA version (and feature list).
namespace Oklabi_NET
{
    public partial class Datenbestand
    {
        internal readonly List<Fachobjekt> Objekte = new();
        private Version _version;
        internal Fachbedeutungsliste Fbl { get; private set; }

        public static Datenbestand Erzeuge(Version version) => new() { _version = version };

        public void SetzeFbl(Fachbedeutungsliste fbl) => Fbl = fbl;

        public Version GibVersion() => _version;

        public Fachobjekt FuegeHinzu(Objektart objektart)
        {
            var objekt = new Fachobjekt(objektart);
            Objekte.Add(objekt);
            return objekt;
        }

        public Aufzaehler GibEnumerator() => new(Objekte.ToList(), true);

        public void Vernichte() { }
    }
}
