/*
 * Links one Nutzungsart and one Flurstueck. Both setters register this object in the partner's
 * set, so each partner sees it without separate bookkeeping.
 */
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public  class Nutzungsartteilflaeche :OkstraObject
    {
        [OkstraVersion]
        [KeyTable("Bestandsstatus")]
        public string Bestandsstatus { get; set; }
        [OkstraVersion]
        public GeoFlaeche Flaechengeometrie { get; set; }
        private Nutzungsart _hat_Nutzungsart;
        [OkstraVersion]
        public Nutzungsart hat_Nutzungsart   
        {
            get => _hat_Nutzungsart; 
            // The value must be non-null; the setter adds this object to
            // von_Nutzungsartflaeche_Basis, and the set ignores repeated additions of the same
            // instance.
            set {
                _hat_Nutzungsart = value;
                _hat_Nutzungsart.von_Nutzungsartflaeche_Basis.Add(this);
            }
        }
        [OkstraVersion]
        public double Teilflaeche { get; set; }
        private Flurstueck _von_Flurstueck;
        [OkstraVersion]
        public Flurstueck von_Flurstueck   
        {
            get => _von_Flurstueck; 
            set {
                // Same rule for the Flurstueck: non-null, registered in
                // hat_Nutzungsartteilflaechen.
                _von_Flurstueck = value;
                _von_Flurstueck.hat_Nutzungsartteilflaechen.Add(this);
            }
        }

    }
}
