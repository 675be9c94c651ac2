/*
 * Runs the SUPERELEVATIONBAND command in the host on a sample drawing and checks the critical
 * stations it writes onto the main alignment. The six names answer the alignment and profile
 * prompts, and the extra answer picks a sample line group or none. With a group, the stations are
 * the sample lines plus start and end, and the slopes come from the edge profiles. With no group,
 * the alignment's element ends are used until it has superelevation.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Civil;
using Xunit;
using Civil = Autodesk.Civil.DatabaseServices;

namespace Program.Tests
{
    public class SuperelevationBandTests
    {
        /// <summary>
        /// Prompt answers in order: main alignment, left and right edge alignments, then the
        /// profiles of the main alignment, the left edge and the right edge.
        /// </summary>
        private static readonly string[] Names = { "Achse", "Rand links", "Rand rechts", "Gradiente Achse", "Gradiente links", "Gradiente rechts" };

        /// <summary>
        /// Single throws unless exactly one object of the type has the wanted name.
        /// </summary>
        private static T Named<T>(Database db, Func<T, string> name, string wanted) where T : DBObject =>
            db.GetAllObjectIdsOfType<T>().Select(id => (T)id.OId.GetObject(OpenMode.ForRead)).Single(o => name(o) == wanted);

        /// <summary>Runs the command with the group answer, then returns the main alignment's imported stations.</summary>
        private static (Database Db, List<Civil.SuperelevationCriticalStation> Stations) Run(params string[] more)
        {
            // The host gets the command, the six names, any further answers, then QUIT to close
            // the session.
            var (_, doc) = HostRunner.Run(HostRunner.SamplePath("superelevation.dwg"), new[] { "SUPERELEVATIONBAND" }.Concat(Names).Concat(more).Append("QUIT").ToArray());
            using var ta = doc.Database.TransactionManager.StartTransaction();
            // ToList copies the stations before the transaction opened above is disposed.
            return (doc.Database, Named<Civil.Alignment>(doc.Database, a => a.Name, "Achse").SuperelevationCriticalStations.ToList());
        }

        [Fact]
        public void SlopesImportedAtTheSampleLinesAreEdgeMinusMainOverOffset()
        {
            var (db, stations) = Run("SLG 1");

            // Start, the sample lines in station order, end.
            Assert.Equal(new double[] { 0, 50, 120, 250, 300 }, stations.Select(s => s.Station));
            using var ta = db.TransactionManager.StartTransaction();
            var main = Named<Civil.Profile>(db, p => p.Name, "Gradiente Achse");
            var left = Named<Civil.Profile>(db, p => p.Name, "Gradiente links");
            var right = Named<Civil.Profile>(db, p => p.Name, "Gradiente rechts");
            foreach (var s in stations)
            {
                // Expected slope is the edge elevation minus the main elevation, over a 3.5
                // offset, rounded to four decimals and compared to six.
                Assert.Equal(Math.Round((left.ElevationAt(s.Station) - main.ElevationAt(s.Station)) / 3.5, 4), s.GetSlope(SuperelevationCrossSegmentType.Left), 6);
                Assert.Equal(Math.Round((right.ElevationAt(s.Station) - main.ElevationAt(s.Station)) / 3.5, 4), s.GetSlope(SuperelevationCrossSegmentType.Right), 6);
            }
            // At the end the right edge lies 3.5 × 0.06 = 0.21 below the main profile.
            Assert.Equal(-0.06, stations[^1].GetSlope(SuperelevationCrossSegmentType.Right), 4);
        }

        [Fact]
        public void WithoutSampleLinesTheGeometryStationsAndThenTheCriticalStationsAreTaken()
        {
            // No superelevation yet: the element ends of the main alignment.
            var (_, geometry) = Run("");
            Assert.Equal(new double[] { 0, 100, 200, 300 }, geometry.Select(s => s.Station));

            // Once it has superelevation, its critical stations (here from the sample lines) with start and end.
            var (_, critical) = Run("SLG 1", "SUPERELEVATIONBAND", Names[0], Names[1], Names[2], Names[3], Names[4], Names[5], "");
            Assert.Equal(new double[] { 0, 50, 120, 250, 300 }, critical.Select(s => s.Station));
        }
    }
}
