// Stand-in for Oklabi_NET.Koordinate: a 2D or 3D coordinate.
namespace Oklabi_NET
{
    public partial class Koordinate
    {
        internal double X { get; private set; }
        internal double Y { get; private set; }
        internal double? Z { get; private set; }

        public static Koordinate Erzeuge(double x, double y) => new() { X = x, Y = y };

        public static Koordinate Erzeuge(double x, double y, double z) => new() { X = x, Y = y, Z = z };
    }
}
