/*
 * Other classes link to this one through setters: Erwerbsflaeche, Erwerbsteilflaeche,
 * Nutzungsartteilflaeche and Person_Flurstueck add themselves to its sets. Its own in_Gemarkung
 * setter adds it to the Gemarkung.
 */
using System.Collections.Generic;
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public  class Flurstueck :OkstraObject
    {
        [OkstraVersion]
        public double Baukilometer { get; set; }
        [OkstraVersion]
        public double Flaeche { get; set; }
        [OkstraVersion]
        public GeoFlaeche Flaechengeometrie { get; set; }
        [OkstraVersion]
        public string Flurstueck_Nenner { get; set; }
        [OkstraVersion]
        public string Flurstueck_Zaehler { get; set; }
        private Gemarkung _in_Gemarkung;
        [OkstraVersion]
        public Gemarkung in_Gemarkung   
        {
            get => _in_Gemarkung; 
            // Requires a non-null Gemarkung, since the setter adds this object to that Gemarkung's
            // hat_Flurstuecke set.
            set {
                _in_Gemarkung = value;
                _in_Gemarkung.hat_Flurstuecke.Add(this);
            }
        }
        [OkstraVersion]
        public string Lage { get; set; }
        /// <summary>
        /// The Erwerbsflaeche and Erwerbsteilflaeche sets have matching bounds, at most 2.017 and
        /// at least 2.018, so for 2.017 GetOkstraProperties returns only the first and for 2.018
        /// only the second.
        /// </summary>
        [OkstraVersion("2.017")]
        public HashSet<Erwerbsflaeche> hat_Erwerbsflaeche { get; set; } = new();
        [OkstraVersion(null, "2.018")]
        public HashSet<Erwerbsteilflaeche> hat_Erwerbsteilflaeche { get; set; } = new();
        [OkstraVersion]
        public HashSet<Nutzungsartteilflaeche> hat_Nutzungsartteilflaechen { get; set; } = new();
        [OkstraVersion]
        public HashSet<Person_Flurstueck> Person_Flurstueck { get; set; } = new();

    }
}
