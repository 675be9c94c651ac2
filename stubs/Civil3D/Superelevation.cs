// Stand-in for the superelevation data of Civil 3D alignments: superelevation curves (regions) with their
// critical stations, each holding the cross slopes of its segments.
using System.Text.Json.Nodes;

namespace Autodesk.Civil.DatabaseServices
{
    public class SuperelevationCriticalStation
    {
        internal Dictionary<SuperelevationCrossSegmentType, double> Slopes { get; } = new Dictionary<SuperelevationCrossSegmentType, double>();
        public double Station { get; internal set; }
        public double GetSlope(SuperelevationCrossSegmentType segmentType) => Slopes[segmentType];
    }

    public class SuperelevationCurve
    {
        internal List<SuperelevationCriticalStation> Stations { get; } = new List<SuperelevationCriticalStation>();
        public double StartStation => Stations.Min(s => s.Station);
        public double EndStation => Stations.Max(s => s.Station);
    }

    public partial class Alignment
    {
        private readonly List<SuperelevationCurve> superelevationCurves = new List<SuperelevationCurve>();

        /// <summary>The critical stations of all superelevation curves, by station.</summary>
        public IEnumerable<SuperelevationCriticalStation> SuperelevationCriticalStations =>
            superelevationCurves.SelectMany(c => c.Stations).OrderBy(s => s.Station).ToList();

        private void ReadSuperelevation(JsonObject data)
        {
            superelevationCurves.Clear();
            foreach (JsonObject c in data["superelevation"] as JsonArray ?? new JsonArray())
            {
                var curve = new SuperelevationCurve();
                foreach (JsonObject s in (JsonArray)c["stations"])
                {
                    var station = new SuperelevationCriticalStation { Station = (double)s["station"] };
                    foreach (var kv in (JsonObject)s["slopes"])
                        station.Slopes[Enum.Parse<SuperelevationCrossSegmentType>(kv.Key)] = (double)kv.Value;
                    curve.Stations.Add(station);
                }
                superelevationCurves.Add(curve);
            }
        }

        private void WriteSuperelevation(JsonObject data)
        {
            if (superelevationCurves.Count == 0) return;
            data["superelevation"] = new JsonArray(superelevationCurves.Select(c => (JsonNode)new JsonObject
            {
                ["stations"] = new JsonArray(c.Stations.Select(s => (JsonNode)new JsonObject
                {
                    ["station"] = s.Station,
                    ["slopes"] = new JsonObject(s.Slopes.Select(kv => KeyValuePair.Create(kv.Key.ToString(), (JsonNode)kv.Value))),
                }).ToArray()),
            }).ToArray());
        }

        /// <summary>The cross slope of a side at a station, interpolated between the critical stations; NaN where there are none.</summary>
        internal double SuperelevationAt(double station, SuperelevationCrossSegmentType side)
        {
            var list = SuperelevationCriticalStations.Where(s => s.Slopes.ContainsKey(side)).ToList();
            if (list.Count == 0) return double.NaN;
            if (station <= list[0].Station) return list[0].GetSlope(side);
            for (int i = 1; i < list.Count; i++)
                if (station <= list[i].Station)
                {
                    double t = (station - list[i - 1].Station) / (list[i].Station - list[i - 1].Station);
                    return list[i - 1].GetSlope(side) + t * (list[i].GetSlope(side) - list[i - 1].GetSlope(side));
                }
            return list[^1].GetSlope(side);
        }
    }
}
