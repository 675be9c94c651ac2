// Stand-in for AutoCAD.Extensions.Civil.DatabaseServices: the Station value (a station written as
// kilometre + metres, e.g. 1+234.56) and the sub-entities of alignment entities.
using System.Globalization;
using Autodesk.Civil.DatabaseServices;

namespace AutoCAD.Extensions.Civil.DatabaseServices
{
    public struct Station
    {
        private readonly double value;
        public Station(double value) { this.value = value; }
        public static implicit operator Station(double value) => new Station(value);
        public static implicit operator double(Station station) => station.value;

        public override string ToString()
        {
            double rounded = Math.Round(Math.Abs(value), 2);
            int km = (int)Math.Floor(rounded / 1000);
            return (value < 0 ? "-" : "") + km + "+" + (rounded - km * 1000).ToString("000.00", CultureInfo.InvariantCulture);
        }
    }

    public static class AlignmentExtensions
    {
        public static IEnumerable<AlignmentSubEntity> GetSubEntities(this AlignmentEntity entity) =>
            Enumerable.Range(0, entity.SubEntityCount).Select(i => entity[i]);

        /// <summary>The sub-entities of all grouped entities of the alignment, in station order.</summary>
        public static IEnumerable<AlignmentSubEntity> GetSubEntities(this Alignment alignment) =>
            alignment.Entities.SelectMany(GetSubEntities).ToList();
    }
}
