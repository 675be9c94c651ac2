// Stand-in for Oklabi_NET.eMetadaten: metadata entries an OKSTRA XML file carries (each written under its own name).
namespace Oklabi_NET
{
    public enum eMetadaten
    {
        Software,
        Erzeugungssoftware,
    }
}
