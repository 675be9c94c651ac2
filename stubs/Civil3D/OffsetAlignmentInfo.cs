// Stand-in for the offset data of Civil 3D offset alignments (OffsetAlignmentInfo, widening regions and
// their transitions): between a region's stations the alignment runs at the widened offset; an entry
// transition leads to it over its length before the start station, an exit transition back after the end
// station. A transition with a curve radius is two reverse curves of that radius with a straight between
// (only the two curves where the radius is too large for the straight); without a radius it is straight.
using System.Text.Json.Nodes;

namespace Autodesk.Civil.DatabaseServices
{
    public class OffsetAlignmentInfo
    {
        private readonly Alignment alignment;

        internal OffsetAlignmentInfo(Alignment alignment) { this.alignment = alignment; }

        public List<WideningRegion> Regions { get; } = new List<WideningRegion>();

        /// <summary>Widens the alignment to the offset distance (a width, on the alignment's side) between the stations.</summary>
        public WideningRegion AddWidening(double startStation, double endStation, double offsetDistance)
        {
            alignment.Changing();
            var region = new WideningRegion(alignment, startStation, endStation, offsetDistance);
            Regions.Add(region);
            return region;
        }

        internal double OffsetAt(double station)
        {
            double nominal = alignment.NominalOffset, side = nominal < 0 ? -1 : 1;
            foreach (var r in Regions)
            {
                double widened = side * r.OffsetDistance;
                if (station >= r.StartStation && station <= r.EndStation) return widened;
                if (station < r.StartStation && station > r.StartStation - r.EntryTransition.Length)
                    return nominal + r.EntryTransition.Shift(station - (r.StartStation - r.EntryTransition.Length), widened - nominal);
                if (station > r.EndStation && station < r.EndStation + r.ExitTransition.Length)
                    return nominal + r.ExitTransition.Shift(r.EndStation + r.ExitTransition.Length - station, widened - nominal);
            }
            return nominal;
        }

        internal IEnumerable<double> Breaks() => Regions.SelectMany(r => new[] { r.StartStation - r.EntryTransition.Length, r.StartStation, r.EndStation, r.EndStation + r.ExitTransition.Length });

        /// <summary>Whether the offset changes between the two stations (they lie in a transition).</summary>
        internal bool Varies(double from, double to) => Regions.Any(r =>
            (from < r.StartStation && to > r.StartStation - r.EntryTransition.Length) || (to > r.EndStation && from < r.EndStation + r.ExitTransition.Length));

        internal JsonArray Write() => new JsonArray(Regions.Select(r => (JsonNode)new JsonObject
        {
            ["from"] = r.StartStation, ["to"] = r.EndStation, ["offset"] = r.OffsetDistance,
            ["entry"] = new JsonArray(r.EntryTransition.Length, r.EntryTransition.CurveRadius),
            ["exit"] = new JsonArray(r.ExitTransition.Length, r.ExitTransition.CurveRadius),
        }).ToArray());

        internal void Read(JsonArray regions)
        {
            foreach (JsonObject o in regions)
            {
                var r = new WideningRegion(alignment, (double)o["from"], (double)o["to"], (double)o["offset"]);
                r.EntryTransition.Set((double)o["entry"][0], (double)o["entry"][1]);
                r.ExitTransition.Set((double)o["exit"][0], (double)o["exit"][1]);
                Regions.Add(r);
            }
        }
    }

    public class WideningRegion
    {
        internal WideningRegion(Alignment alignment, double startStation, double endStation, double offsetDistance)
        {
            StartStation = startStation; EndStation = endStation; OffsetDistance = offsetDistance;
            EntryTransition = new WideningTransition(alignment);
            ExitTransition = new WideningTransition(alignment);
        }

        public double StartStation { get; }
        public double EndStation { get; }
        public double OffsetDistance { get; }
        public WideningTransition EntryTransition { get; }
        public WideningTransition ExitTransition { get; }
    }

    public class WideningTransition
    {
        private readonly Alignment alignment;
        private double length, curveRadius;

        internal WideningTransition(Alignment alignment) { this.alignment = alignment; }

        /// <summary>Length along the parent; 0 is an abrupt change.</summary>
        public double Length { get => length; set { alignment.Changing(); length = value; } }

        /// <summary>Radius of the two reverse curves; 0 is a straight taper.</summary>
        public double CurveRadius { get => curveRadius; set { alignment.Changing(); curveRadius = value; } }

        internal void Set(double length, double curveRadius) { this.length = length; this.curveRadius = curveRadius; }

        /// <summary>The sideways shift at a distance x into the transition, for a total shift delta.</summary>
        internal double Shift(double x, double delta)
        {
            double d = Math.Abs(delta), L = length, R = curveRadius;
            if (L <= 0 || d == 0) return delta;
            double theta, r;
            if (R <= 0)
                return delta * x / L;
            // The curve angle theta where two curves (2R(1 - cos)) and the straight between them ((L - 2R sin) tan) shift by d.
            double max = Math.Min(Math.Asin(Math.Min(1, L / (2 * R))), Math.PI / 2 - 1e-9);
            double F(double t) => 2 * R * (1 - Math.Cos(t)) + (L - 2 * R * Math.Sin(t)) * Math.Tan(t) - d;
            if (F(max) >= 0)
            {
                double lo = 0, hi = max;
                for (int i = 0; i < 100; i++) { double m = (lo + hi) / 2; if (F(m) < 0) lo = m; else hi = m; }
                theta = (lo + hi) / 2; r = R;
            }
            else
            {
                // Too large a radius for the straight: two curves meeting, of the radius that fits.
                theta = 2 * Math.Atan(d / L); r = L / (2 * Math.Sin(theta));
            }
            double a = r * Math.Sin(theta), s;
            if (x <= a) s = r - Math.Sqrt(r * r - x * x);
            else if (x >= L - a) s = d - (r - Math.Sqrt(Math.Max(0, r * r - (L - x) * (L - x))));
            else s = r * (1 - Math.Cos(theta)) + (x - a) * Math.Tan(theta);
            return Math.Sign(delta) * s;
        }
    }
}
