// Stand-in for the Oklabi_NET enumerators (of a store, of a multi-valued value, of a geometry's components).
namespace Oklabi_NET
{
    public partial class Aufzaehler
    {
        private readonly IReadOnlyList<object> _liste;
        private int _index;

        /// <summary>A store's enumerator stands on its first object (IstBeendet/Weiter); the others before it (MoveNext).</summary>
        internal Aufzaehler(IReadOnlyList<object> liste, bool aufErstem)
        {
            _liste = liste;
            _index = aufErstem ? 0 : -1;
        }

        public bool IstBeendet() => _index >= _liste.Count;
        public void Weiter() => _index++;
        public bool MoveNext() => ++_index < _liste.Count;
        public object Current => _index >= 0 && _index < _liste.Count ? _liste[_index] : null;
        public T GibObjekt<T>() where T : class => (T)Current;
        public void Vernichte() { }
    }
}
