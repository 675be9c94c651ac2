// Stand-in for the superelevation data of Civil 3D alignments: superelevation curves (regions) with their
// critical stations, each holding the cross slopes of its segments; and the import of superelevation
// data from a CSV file (region, station, description, smoothing length, the eight slopes in percent), read plainly into the alignment.
using System.Globalization;
using System.IO;
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil
{
    public enum SuperelevationCriticalStationType
    {
        BeginAlignment, BeginNormalCrown, BeginNormalShoulder, BeginFullSuper, EndFullSuper, EndNormalShoulder, EndNormalCrown,
        EndAlignment, LevelCrown, LowShoulderMatch, ReverseCrown, Manual, ShoulderBreakOver, BeginShoulderRollover,
        EndShoulderRollover, EndLevelRail, BeginLevelRail, BeginFullCant, EndFullCant,
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    public class SuperelevationCriticalStation
    {
        internal Dictionary<SuperelevationCrossSegmentType, double> Slopes { get; } = new Dictionary<SuperelevationCrossSegmentType, double>();
        public double Station { get; internal set; }
        public SuperelevationCriticalStationType StationType { get; internal set; } = SuperelevationCriticalStationType.Manual;
        public double GetSlope(SuperelevationCrossSegmentType segmentType) => Slopes[segmentType];
    }

    public class SuperelevationCurve
    {
        internal List<SuperelevationCriticalStation> Stations { get; } = new List<SuperelevationCriticalStation>();
        public IEnumerable<SuperelevationCriticalStation> CriticalStations => Stations;
        public double StartStation => Stations.Min(s => s.Station);
        public double EndStation => Stations.Max(s => s.Station);
    }

    public static class SuperelevationCurveCollection
    {
        /// <summary>
        /// Replaces the alignment's superelevation data with the file's rows: one curve per region number,
        /// rows without a region as critical stations outside the curves.
        /// </summary>
        public static void ImportSuperelevationDataFromFile(string fileName, ObjectId alignmentId, bool overwrite)
        {
            var alignment = (Alignment)(alignmentId.Database.TransactionManager.TopTransaction?.GetObject(alignmentId, OpenMode.ForWrite) ?? alignmentId.Target);
            var lines = File.ReadAllLines(fileName).Where(l => l.Trim().Length > 0).ToList();
            var header = lines[0].Split(',').Select(h => h.Trim()).ToList();
            var curves = new Dictionary<string, SuperelevationCurve>();
            // The overwrite argument is ignored, so existing superelevation curves and stations
            // are always cleared; in Civil 3D this flag decides whether existing superelevation
            // data is replaced.
            alignment.superelevationCurves.Clear();
            alignment.looseStations.Clear();
            foreach (var line in lines.Skip(1))
            {
                var cells = line.Split(',');
                string Cell(string name) => cells[header.IndexOf(name)].Trim();
                var station = new SuperelevationCriticalStation { Station = ParseStation(Cell("Station")) };
                foreach (var (column, segment) in Columns)
                    if (header.Contains(column)) station.Slopes[segment] = ParsePercent(Cell(column));
                var region = Cell("Superelevation Region");
                if (region.Length == 0)
                    alignment.looseStations.Add(station);
                else
                {
                    if (!curves.TryGetValue(region, out var curve))
                        alignment.superelevationCurves.Add(curves[region] = curve = new SuperelevationCurve());
                    curve.Stations.Add(station);
                }
            }
        }

        private static readonly (string, SuperelevationCrossSegmentType)[] Columns =
        {
            ("Left Outside Shoulder", SuperelevationCrossSegmentType.LeftOutShoulderCrossSlope), ("Left Outside Lane", SuperelevationCrossSegmentType.LeftOutLaneCrossSlope),
            ("Left Inside Lane", SuperelevationCrossSegmentType.LeftInLaneCrossSlope), ("Left Inside Shoulder", SuperelevationCrossSegmentType.LeftInShoulderCrossSlope),
            ("Right Inside Shoulder", SuperelevationCrossSegmentType.RightInShoulderCrossSlope), ("Right Inside Lane", SuperelevationCrossSegmentType.RightInLaneCrossSlope),
            ("Right Outside Lane", SuperelevationCrossSegmentType.RightOutLaneCrossSlope), ("Right Outside Shoulder", SuperelevationCrossSegmentType.RightOutShoulderCrossSlope),
        };

        /// <summary>A station as "1+234.56" or "1234.56m".</summary>
        private static double ParseStation(string text)
        {
            var parts = text.TrimEnd('m').Split('+');
            return parts.Length == 2 ? double.Parse(parts[0], CultureInfo.InvariantCulture) * 1000 + double.Parse(parts[1], CultureInfo.InvariantCulture)
                : double.Parse(parts[0], CultureInfo.InvariantCulture);
        }

        private static double ParsePercent(string text) => double.Parse(text.TrimEnd('%').Trim(), CultureInfo.InvariantCulture) / 100;
    }

    public partial class Alignment
    {
        internal readonly List<SuperelevationCurve> superelevationCurves = new List<SuperelevationCurve>();
        internal readonly List<SuperelevationCriticalStation> looseStations = new List<SuperelevationCriticalStation>();

        public IEnumerable<SuperelevationCurve> SuperelevationCurves => superelevationCurves;

        /// <summary>The critical stations of all superelevation curves (and those outside them), by station.</summary>
        public List<SuperelevationCriticalStation> SuperelevationCriticalStations =>
            superelevationCurves.SelectMany(c => c.Stations).Concat(looseStations).OrderBy(s => s.Station).ToList();

        /// <summary>Drawing-file form: a list of curves, each with its critical stations (a curve without "region": false holds the stations outside the curves).</summary>
        private void ReadSuperelevation(JsonObject data)
        {
            superelevationCurves.Clear();
            looseStations.Clear();
            foreach (JsonObject c in data["superelevation"] as JsonArray ?? new JsonArray())
            {
                var curve = new SuperelevationCurve();
                foreach (JsonObject s in (JsonArray)c["stations"])
                {
                    var station = new SuperelevationCriticalStation { Station = (double)s["station"] };
                    if (s["stationType"] != null) station.StationType = Enum.Parse<SuperelevationCriticalStationType>((string)s["stationType"]);
                    foreach (var kv in (JsonObject)s["slopes"])
                        station.Slopes[Enum.Parse<SuperelevationCrossSegmentType>(kv.Key)] = (double)kv.Value;
                    curve.Stations.Add(station);
                }
                if ((bool?)c["region"] == false) looseStations.AddRange(curve.Stations);
                else superelevationCurves.Add(curve);
            }
        }

        private void WriteSuperelevation(JsonObject data)
        {
            JsonNode Curve(IEnumerable<SuperelevationCriticalStation> stations) => new JsonObject
            {
                ["stations"] = new JsonArray(stations.Select(s => (JsonNode)new JsonObject
                {
                    ["station"] = s.Station,
                    ["stationType"] = s.StationType.ToString(),
                    ["slopes"] = new JsonObject(s.Slopes.Select(kv => KeyValuePair.Create(kv.Key.ToString(), (JsonNode)kv.Value))),
                }).ToArray()),
            };
            var curves = superelevationCurves.Select(c => Curve(c.Stations)).ToList();
            if (looseStations.Count > 0) { var loose = Curve(looseStations); loose["region"] = false; curves.Add(loose); }
            if (curves.Count > 0) data["superelevation"] = new JsonArray(curves.ToArray());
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
