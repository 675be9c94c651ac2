// Stand-in for Oklabi_NET.GeoPunkt: a point geometry.
namespace Oklabi_NET
{
    public partial class GeoPunkt : Geometrie
    {
        internal Koordinate Koordinate { get; private set; }

        public static GeoPunkt Erzeuge(Koordinate koordinate) => new() { Koordinate = koordinate };

        public double X() => Koordinate.X;
        public double Y() => Koordinate.Y;
        public double Z() => Koordinate.Z ?? 0;

        public override eGeoTyp GibGeometrietyp() => eGeoTyp.PUNKT;
    }
}
