// Stand-in for Oklabi_NET.eTyp: the kind of value an AnyType holds.
namespace Oklabi_NET
{
    public enum eTyp
    {
        INT,
        DOUBLE,
        FLOAT,
        BOOL,
        TEXT,
        OBJEKT,
        GEOMETRIE,
        DATUM,
    }
}
