/*
 * Joins a Flurstueck and a Person with a Bemerkung and a key-table code. Only the Flurstueck side
 * gets a back-link.
 */
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public  class Person_Flurstueck :OkstraObject
    {
        [OkstraVersion]
        public string Bemerkung { get; set; }
        private Flurstueck _flurstueck;
        [OkstraVersion]
        public Flurstueck Flurstueck   
        {
            get => _flurstueck; 
            // The value must be non-null; the setter adds this object to the Flurstueck's
            // Person_Flurstueck set, while Person gets no back-link.
            set {
                _flurstueck = value;
                _flurstueck.Person_Flurstueck.Add(this);
            }
        }
        [OkstraVersion]
        public Person Person { get; set; }
        [OkstraVersion]
        [KeyTable("Verhaeltnis")]
        public string Verhaeltnis { get; set; }

    }
}
