// Stand-in for Oklabi_NET.eModelleigenschaft: the data model properties that can be asked for.
namespace Oklabi_NET
{
    public enum eModelleigenschaft
    {
        SCHEMA_LOCATION,
        TARGET_NAMESPACE_ENCODING,
    }
}
