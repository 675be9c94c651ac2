/*
 * Describes a cross-slope point; Verziehungsform is a double and never null, so Add always looks
 * up its ToString text in that key table.
 */
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public class QN_Punkt : OkstraObject
    {
        [OkstraVersion(OklabiVersion.V2022_0)]
        public double Station { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        public double Querneigung { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        public string automatische_Berechnung { get; set; }

        [OkstraVersion(OklabiVersion.V2022_0)]
        [KeyTable("Verziehungsform")]
        public double Verziehungsform { get; set; }
    }
}
