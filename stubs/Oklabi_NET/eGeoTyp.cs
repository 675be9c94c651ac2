// Stand-in for Oklabi_NET.eGeoTyp: the kind of a geometry.
namespace Oklabi_NET
{
    public enum eGeoTyp
    {
        PUNKT,
        KURVE,
        FLAECHE,
        VOLUMEN,
    }
}
