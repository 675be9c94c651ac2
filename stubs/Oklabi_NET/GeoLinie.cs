// Stand-in for Oklabi_NET.GeoLinie: a line of points, or a chain of lines and arcs.
namespace Oklabi_NET
{
    public partial class GeoLinie : GeoPfad
    {
        public static GeoLinie Erzeuge() => new();

        public void FuegeHinzu(GeoPunkt punkt) => Komponenten.Add(punkt);

        /// <summary>Adds every geometry the value holds (a line, an arc, points) as components.</summary>
        public void FuegeHinzu(AnyType wert) => Komponenten.AddRange(wert.Werte.Cast<Geometrie>());

        public override GeoPunkt GibAnfangsPunkt() => Punkt(Komponenten.FirstOrDefault(), true);
        public override GeoPunkt GibEndPunkt() => Punkt(Komponenten.LastOrDefault(), false);

        private static GeoPunkt Punkt(Geometrie g, bool anfang) => g switch
        {
            GeoPunkt p => p,
            GeoPfad pfad => anfang ? pfad.GibAnfangsPunkt() : pfad.GibEndPunkt(),
            _ => throw new InvalidOperationException("The line has no points."),
        };
    }
}
