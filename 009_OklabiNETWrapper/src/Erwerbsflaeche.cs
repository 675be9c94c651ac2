/*
 * Two classes with the same properties, one bounded above at 2.017 and one from 2.018 on, so a
 * file of any one version uses only one of them. Each one's in_Flurstueck setter stores the
 * Flurstueck and registers the object in the matching Flurstueck set, hat_Erwerbsflaeche or
 * hat_Erwerbsteilflaeche, whose own version bounds match those of the class. Building the link
 * from this side is enough for both directions.
 */
using System;
using System.Linq;
using System.Reflection.Metadata;
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    /// <summary>
    /// This class is available until version 2.017
    /// </summary>
    [Obsolete("Use Erwerbsteilflaeche instead.")]
    [OkstraVersion("2.017")]
    public class Erwerbsflaeche :OkstraObject
    {
        [OkstraVersion]
        public double Baukilometer { get; set; }
        /// <summary>
        /// This property repeats the class's 2.017 upper bound on itself.
        /// </summary>
        [OkstraVersion("2.017")]
        public double Bedarfsflaeche { get; set; }
        [OkstraVersion]
        [KeyTable("Erwerbsart")]
        public string Erwerbsart { get; set; }
        [OkstraVersion]
        [KeyTable("Erwerbszweck")]
        public string Erwerbszweck { get; set; }
        [OkstraVersion]
        public  GeoFlaeche Flaechengeometrie { get; set; }
        [OkstraVersion]
        public string GE_Plannummer { get; set; }
        private Flurstueck _in_Flurstueck;
        [OkstraVersion]
        public Flurstueck in_Flurstueck   
        {
            get => _in_Flurstueck; 
            // The value must be non-null, since the setter adds this object to its
            // hat_Erwerbsflaeche set; as that set compares by reference, assigning the same
            // Flurstueck again adds no duplicate.
            set {
                _in_Flurstueck = value;
                _in_Flurstueck.hat_Erwerbsflaeche.Add(this);
            }
        }
        [OkstraVersion]
        public string laufende_Nummer_Flurstueck { get; set; }
        [OkstraVersion]
        public string laufende_Nummer_Teilflaeche { get; set; }

    }

    /// <summary>
    /// This class is available from version 2.018+
    /// </summary>
    [OkstraVersion(null, "2.018")]
    public  class Erwerbsteilflaeche :OkstraObject
    {
        /// <summary>
        /// This class sets only a 2.018 lower bound and no upper bound; its properties carry no
        /// bounds of their own.
        /// </summary>
        [OkstraVersion]
        public double Baukilometer { get; set; }
        [OkstraVersion]
        public double Bedarfsflaeche { get; set; }
        [OkstraVersion]
        [KeyTable("Erwerbsart")]
        public string Erwerbsart { get; set; }
        [OkstraVersion]
        [KeyTable("Erwerbszweck")]
        public string Erwerbszweck { get; set; }
        [OkstraVersion]
        public GeoFlaeche Flaechengeometrie { get; set; }
        [OkstraVersion]
        public string GE_Plannummer { get; set; }
        private Flurstueck _in_Flurstueck;
        [OkstraVersion]
        public Flurstueck in_Flurstueck   
        {
            get => _in_Flurstueck; 
            // Same back-link as in Erwerbsflaeche, but into hat_Erwerbsteilflaeche, the Flurstueck
            // set that starts at 2.018; the value must be non-null.
            set {
                _in_Flurstueck = value;
                _in_Flurstueck.hat_Erwerbsteilflaeche.Add(this);
            }
        }
        [OkstraVersion]
        public string laufende_Nummer_Flurstueck { get; set; }
        [OkstraVersion]
        public string laufende_Nummer_Teilflaeche { get; set; }

    }
}
