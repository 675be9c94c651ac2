// Stand-in for Oklabi_NET.GeoFlaeche: an area bounded by closed paths (the first the outer one).
namespace Oklabi_NET
{
    public partial class GeoFlaeche : Geometrie
    {
        public static GeoFlaeche Erzeuge() => new();

        public static GeoFlaeche Erzeuge(GeoLinie rand)
        {
            var flaeche = new GeoFlaeche();
            flaeche.FuegeHinzu(rand);
            return flaeche;
        }

        public void FuegeHinzu(GeoPfad rand) => Komponenten.Add(rand);

        public override eGeoTyp GibGeometrietyp() => eGeoTyp.FLAECHE;
    }
}
