// Stand-in for Oklabi_NET.Geometrie: the base of all geometries, with its type and its components.
namespace Oklabi_NET
{
    public abstract partial class Geometrie
    {
        /// <summary>Points and curves of a line, boundary paths of an area.</summary>
        internal readonly List<Geometrie> Komponenten = new();

        public abstract eGeoTyp GibGeometrietyp();

        public IEnumerable<Geometrie> GibKomponenten() => Komponenten.ToList();

        public Aufzaehler GibEnumerator() => new(Komponenten.Cast<object>().ToList(), false);
    }
}
