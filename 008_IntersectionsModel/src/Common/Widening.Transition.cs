using Autodesk.Civil.DatabaseServices;
using System.Linq;

namespace Intersections.Model.Common
{
    public partial class Widening
    {
        /// <summary>
        /// Gives the widening region that AddWidening has just added between the two stations its
        /// entry and exit transitions: length IZ each, reverse curves of the given radius.
        /// </summary>
        public void AddTransition(Alignment alignment, double startStation, double endStation, double IZ, double radius)
        {
            var region = alignment.OffsetAlignmentInfo.Regions.Last(r => r.StartStation == startStation && r.EndStation == endStation);
            region.EntryTransition.Length = IZ;
            region.EntryTransition.CurveRadius = radius;
            region.ExitTransition.Length = IZ;
            region.ExitTransition.CurveRadius = radius;
        }
    }
}
