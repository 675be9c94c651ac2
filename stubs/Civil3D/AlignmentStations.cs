// Stand-in for the station sets of Civil 3D alignments (Alignment.GetStationSet, Station, StationTypes):
// the geometry points (element ends) and the superelevation critical stations.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil.DatabaseServices
{
    [Flags]
    public enum StationTypes { Geometry = 1, Superelevation = 2 }

    public class Station
    {
        internal Station(double rawStation, StationTypes type) { RawStation = rawStation; StationType = type; }
        public double RawStation { get; }
        public StationTypes StationType { get; }
    }

    public partial class Alignment
    {
        /// <summary>The stations of the given kinds, in station order.</summary>
        public Station[] GetStationSet(StationTypes types)
        {
            var stations = new List<Station>();
            if (types.HasFlag(StationTypes.Geometry) && Parent == null)
                stations.AddRange(Chain.Select(s => s.Start).Append(EndingStation).Distinct().Select(s => new Station(s, StationTypes.Geometry)));
            if (types.HasFlag(StationTypes.Superelevation))
                stations.AddRange(SuperelevationCriticalStations.Select(c => new Station(c.Station, StationTypes.Superelevation)));
            return stations.OrderBy(s => s.RawStation).ToArray();
        }

        public ObjectIdCollection GetSampleLineGroupIds() => Owned<SampleLineGroup>(g => g.AlignmentId);
    }
}
