// Stand-in for Oklabi_NET.GeoPfad: a curve (line or arc) running from a start to an end point.
namespace Oklabi_NET
{
    public abstract partial class GeoPfad : Geometrie
    {
        public abstract GeoPunkt GibAnfangsPunkt();
        public abstract GeoPunkt GibEndPunkt();

        public override eGeoTyp GibGeometrietyp() => eGeoTyp.KURVE;
    }
}
