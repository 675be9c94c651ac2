// Stand-in for Oklabi_NET.GeoKreisbogen: a circular arc through three points (start, end, a point on the arc).
namespace Oklabi_NET
{
    public partial class GeoKreisbogen : GeoPfad
    {
        internal GeoPunkt Anfang { get; private set; }
        internal GeoPunkt Ende { get; private set; }
        internal GeoPunkt Bogenpunkt { get; private set; }

        /// <summary>The value holds the start point, the end point and a third point on the arc, in that order.</summary>
        public static GeoKreisbogen Erzeuge(AnyType punkte)
        {
            var p = punkte.Werte.OfType<GeoPunkt>().ToList();
            if (p.Count != 3)
                throw new ArgumentException("An arc needs three points: start, end and a point on the arc.");
            return new() { Anfang = p[0], Ende = p[1], Bogenpunkt = p[2] };
        }

        public override GeoPunkt GibAnfangsPunkt() => Anfang;
        public override GeoPunkt GibEndPunkt() => Ende;

        /// <summary>The centre of the circle through the three points (in plan; the height of the start point).</summary>
        public GeoPunkt GibZentrum()
        {
            double ax = Anfang.X(), ay = Anfang.Y(), bx = Bogenpunkt.X(), by = Bogenpunkt.Y(), cx = Ende.X(), cy = Ende.Y();
            double d = 2 * (ax * (by - cy) + bx * (cy - ay) + cx * (ay - by));
            if (Math.Abs(d) < 1e-12)
                throw new InvalidOperationException("The three points of the arc lie on a straight line.");
            double a2 = ax * ax + ay * ay, b2 = bx * bx + by * by, c2 = cx * cx + cy * cy;
            double ux = (a2 * (by - cy) + b2 * (cy - ay) + c2 * (ay - by)) / d;
            double uy = (a2 * (cx - bx) + b2 * (ax - cx) + c2 * (bx - ax)) / d;
            return GeoPunkt.Erzeuge(Koordinate.Erzeuge(ux, uy, Anfang.Z()));
        }
    }
}
