/*
 * Holds an address, a birth date and name strings; it has no link to Person_Flurstueck, which
 * points to it one way only.
 */
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public  class Person :OkstraObject
    {
        [OkstraVersion]
        public Adressdaten Anschrift { get; set; }
        [OkstraVersion]
        public Datum Geburtsdatum { get; set; }
        [OkstraVersion]
        public string Firma { get; set; }
        [OkstraVersion]
        public string Geburtsname { get; set; }
        [OkstraVersion]
        public string Name { get; set; }
        [OkstraVersion]
        public string Titel { get; set; }
        [OkstraVersion]
        public string Vorname { get; set; }

    }
}
