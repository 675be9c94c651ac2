// Stand-in for Oklabi_NET.eEinstellung: settings of the library environment.
namespace Oklabi_NET
{
    public enum eEinstellung
    {
        Praezision,
    }
}
