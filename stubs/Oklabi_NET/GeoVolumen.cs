// Stand-in for Oklabi_NET.GeoVolumen: a volume geometry (only held as a property type by the parts).
namespace Oklabi_NET
{
    public partial class GeoVolumen : Geometrie
    {
        public override eGeoTyp GibGeometrietyp() => eGeoTyp.VOLUMEN;
    }
}
