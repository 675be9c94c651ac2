/*
 * Exercises the bus bay commands and model on the busbay.dwg sample, which runs inside HostRunner.
 * The commands are followed only until they report that they need WPF, while the catalogue reader,
 * the value type BayDefination and the outline builder are called directly. The outline tests open
 * the drawing, start a transaction and read the main alignment by its handle 0x200.
 * BusBayMain.CreatePolyline then fills an empty Polyline, which is exploded into arcs and lines
 * for checking. The last test moves the main alignment with the host's MOVE command and checks
 * that only the bay with dynamic link Yes followed it.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.DatabaseServices;
using BusBay.Model.Common;
using Xunit;
using Civil = Autodesk.Civil.DatabaseServices;

namespace Program.Tests
{
    public class BusBayTests
    {
        // Settings looks for the catalogue in "Resources" beside the assembly's folder.
        private static string Catalogue => Path.Combine(AppContext.BaseDirectory, "..", "Resources");

        /// <summary>
        /// Runs the sample with only QUIT, so the document holds the drawing as it was loaded,
        /// untouched by any command.
        /// </summary>
        private static Document Open() => HostRunner.Run(HostRunner.SamplePath("busbay.dwg"), "QUIT").Document;

        /// <summary>
        /// Turns a handle of the loaded drawing into its object id and opens it for read. The
        /// callers start a transaction first, and a handle that is not an alignment fails at the
        /// cast.
        /// </summary>
        private static Civil.Alignment Alignment(Database db, long handle) =>
            (Civil.Alignment)db.GetObjectId(false, new Handle(handle), 0).GetObject(OpenMode.ForRead);

        /// <summary>
        /// Each row is the whole answer list of one command: BUSBAY takes an alignment name, a side
        /// and two Enters, and BUSBAYEDIT takes 204, the handle of an existing bay. QUIT is
        /// appended so the host stops.
        /// </summary>
        [Theory]
        [InlineData("BUSBAY", "Achse", "Right", "", "")]
        [InlineData("BUSBAYEDIT", "204")]
        public void StartsAskTheirChoicesAndStopAtTheWpfSettings(params string[] input)
        {
            var (output, _) = HostRunner.Run(HostRunner.SamplePath("busbay.dwg"), input.Append("QUIT").ToArray());

            // Reaching the WPF settings shows that the earlier prompts took the answers. An
            // unknown alignment name or a handle without a bay would print one of the two texts
            // checked next.
            Assert.Contains("needs WPF", output);
            Assert.DoesNotContain("No alignment named", output);
            Assert.DoesNotContain("no bus bay", output);
        }

        [Fact]
        public void CatalogueIsReadAndAStoredBayMissingFromItComesFirst()
        {
            // Reads the three catalogue entries in file order, and the second is compared field by
            // field with A, L, B and T named.
            var bays = CSV.GetBusBays(Catalogue);

            Assert.Equal(new[] { "Busbucht 1 Bus", "Busbucht 2 Busse", "Busbucht kurz" }, bays.Select(b => b.Name));
            Assert.Equal(new BayDefination("Busbucht 2 Busse", 40, 20, 20, 40, A: 15, L: 40, B: 15, T: 3), bays[1]);

            var own = new BayDefination("Eigene", 40, 20, 20, 40, 15, 30, 15, 3.5);
            // A stored bay whose name is not in the catalogue goes before the catalogue entries. A
            // stored bay whose name is already listed leaves the list as it was read.
            Assert.Equal(new[] { own }.Concat(bays), CSV.GetBusBays(own, Catalogue));
            Assert.Equal(bays, CSV.GetBusBays(new BayDefination("Busbucht kurz", 30, 15, 15, 30, 12, 15, 12, 3), Catalogue));
        }

        [Fact]
        public void OppositeDirectionSwapsTheEndsAndEqualityIsByValue()
        {
            // Four different radii and different A and B make every swap visible: after the call
            // the radii run backwards and A and B change places, while L and T stay.
            var bay = new BayDefination("x", 10, 20, 30, 40, A: 5, L: 6, B: 7, T: 8);

            bay.ChangeToOppositeDirection();
            Assert.Equal(new BayDefination("x", 40, 30, 20, 10, A: 7, L: 6, B: 5, T: 8), bay);
            // Equality compares values, so the swapped bay differs from the first values. A second
            // call restores them, and Equals(null) returns false instead of throwing.
            Assert.NotEqual(new BayDefination("x", 10, 20, 30, 40, 5, 6, 7, 8), bay);
            bay.ChangeToOppositeDirection();
            Assert.Equal(new BayDefination("x", 10, 20, 30, 40, 5, 6, 7, 8), bay);
            Assert.False(bay.Equals(null));
        }

        /// <summary>
        /// The outline at station 20 of the straight start of "Achse": radii in outline order, the side of the
        /// bay, the straight part's length (l less the tangents of R2 and R3 on the tapers t/a and t/b), and
        /// which end lies at the picked station.
        /// </summary>
        [Theory]
        [InlineData(Side.Right, Direction.Inward, new double[] { 40, 20, 30, 50 }, 3)]
        [InlineData(Side.Right, Direction.OppositeDirection, new double[] { 40, 20, 30, 50 }, 3)]
        [InlineData(Side.Left, Direction.Inward, new double[] { 50, 30, 20, 40 }, -3)]
        [InlineData(Side.Left, Direction.OppositeDirection, new double[] { 40, 20, 30, 50 }, -3)]
        public void OutlineHasTheBayTypesRadiiAndLengthsOnItsSide(Side side, Direction direction, double[] radii, double offset)
        {
            var db = Open().Database;
            // The radii are all different, so their order in the exploded outline shows which end
            // was built first. T 3 over A 15 and over B 12 gives the taper slopes used below.
            var bay = new BayDefination("Test", 40, 20, 30, 50, A: 15, L: 25, B: 12, T: 3);
            using var ta = db.TransactionManager.StartTransaction();
            var main = Alignment(db, 0x200);
            var outline = new Polyline();

            // The station, side and direction go both to the constructor and to CreatePolyline,
            // which writes the outline into the empty polyline.
            new BusBayMain(bay, side, 20, direction, main.ObjectId, YesNO.Yes).CreatePolyline(20, bay, side, direction, outline, main);

            var parts = new DBObjectCollection();
            outline.Explode(parts);
            // Radii are rounded to six places before they are compared. By the data rows, the
            // order is reversed only for the left side built inward.
            Assert.Equal(radii, parts.OfType<Arc>().Select(a => Math.Round(a.Radius, 6)));
            // The bay must come back with the values it was given, also for OppositeDirection.
            Assert.Equal(new BayDefination("Test", 40, 20, 30, 50, 15, 25, 12, 3), bay);
            (double Station, double Offset) At(Point3d p) { double s = 0, o = 0; main.StationOffset(p.X, p.Y, ref s, ref o); return (s, o); }
            // The straight part is the only line with both ends at the bay depth, which is offset
            // 3 on the right and -3 on the left.
            var straight = parts.OfType<Line>().Single(l => Math.Abs(At(l.StartPoint).Offset - offset) < 1e-6 && Math.Abs(At(l.EndPoint).Offset - offset) < 1e-6);
            // The slopes are atan(0.2) and atan(0.25), and the tangents of their halves are about
            // 0.0990 and 0.1231. Multiplied by R2 20 and R3 30 they give about 1.980 and 3.693, so
            // the straight part is about 25 - 1.980 - 3.693 = 19.326.
            Assert.Equal(25 - 20 * Math.Tan(Math.Atan(3 / 15.0) / 2) - 30 * Math.Tan(Math.Atan(3 / 12.0) / 2), straight.Length, 6);
            // Inward starts the polyline at the picked station and OppositeDirection ends it
            // there; that end lies on the alignment at offset 0.
            var picked = direction == Direction.Inward ? outline.StartPoint : outline.EndPoint;
            var other = direction == Direction.Inward ? outline.EndPoint : outline.StartPoint;
            Assert.Equal(20, At(picked).Station, 6);
            Assert.Equal(0, At(picked).Offset, 6);
            // The far end must lie beyond 20 + 15 + 25 + 12 = 72, which is the picked station plus
            // the A, L and B lengths, and it must be back on the alignment.
            Assert.True(At(other).Station > 20 + 15 + 25 + 12);
            Assert.Equal(0, At(other).Offset, 6);
        }

        [Fact]
        public void OutlineLiesAtThePickedStationOnAnAlignmentNotStartingAtZero()
        {
            var db = Open().Database;
            var bay = new BayDefination("Test", 40, 20, 30, 50, A: 15, L: 25, B: 12, T: 3);
            using var ta = db.TransactionManager.StartTransaction();
            // Opened for write because its reference point station is changed below.
            var main = (Civil.Alignment)ta.GetObject(Alignment(db, 0x200).ObjectId, OpenMode.ForWrite);
            Point2d[] Outline(double station)
            {
                var outline = new Polyline();
                new BusBayMain(bay, Side.Right, station, Direction.Inward, main.ObjectId, YesNO.Yes).CreatePolyline(station, bay, Side.Right, Direction.Inward, outline, main);
                // Vertices are rounded to six places, so the two builds compare equal despite
                // floating-point noise.
                return Enumerable.Range(0, outline.NumberOfVertices).Select(i => outline.GetPoint2dAt(i)).Select(p => new Point2d(Math.Round(p.X, 6), Math.Round(p.Y, 6))).ToArray();
            }
            var fromZero = Outline(20);

            // Moving the start station to 1000 makes 1020 the same place as 20 was. Equal outlines
            // show that the given station is measured with the alignment's own start station.
            main.ReferencePointStation = 1000;

            Assert.Equal(fromZero, Outline(1020));
        }

        [Fact]
        public void ChangingTheMainAlignmentRebuildsTheLinkedBaysWithDynamicLinkOnly()
        {
            var before = Open().Database;
            // Keeps the start point of bay 0x217 from before the move, to compare with the one
            // after it; TransactionHelper.Wrap supplies the transaction.
            var staticBefore = TransactionHelper.Wrap(ta => ((Civil.AlignmentCurve)Alignment(before, 0x217).Entities[0]).StartPoint);

            // Both bays are linked to "Achse"; 204 (at station 20) has dynamic link Yes, 217 has No.
            var db = HostRunner.Run(HostRunner.SamplePath("busbay.dwg"), "MOVE", "200", "0,0", "30,-20", "QUIT").Document.Database;

            // The MOVE answers above select handle 200, the main alignment, and shift it from 0,0
            // to 30,-20 before this drawing is read.
            using var ta = db.TransactionManager.StartTransaction();
            var main = Alignment(db, 0x200);
            var bay = Alignment(db, 0x204);
            double x = 0, y = 0;
            // The dynamic bay's first element must now start where station 20 at offset 0 of the
            // moved main alignment lies.
            main.PointLocation(20, 0, ref x, ref y);
            var start = ((Civil.AlignmentCurve)bay.Entities[0]).StartPoint;
            Assert.Equal(x, start.X, 6);
            Assert.Equal(y, start.Y, 6);
            // The bay is rebuilt with its own type: four arcs of radii 40, 20, 20 and 40 among
            // seven elements.
            Assert.Equal(new double[] { 40, 20, 20, 40 }, bay.Entities.OfType<Civil.AlignmentArc>().Select(a => Math.Round(a.Radius, 6)));
            Assert.Equal(7, bay.Entities.Count);
            // The rebuild must leave no alignment whose name starts with Dummy.
            Assert.DoesNotContain(db.GetAllObjectIdsOfType<Civil.Alignment>(), id => ((Civil.Alignment)id.OId.GetObject(OpenMode.ForRead)).Name.StartsWith("Dummy"));
            // The bay with dynamic link No keeps the start point it had before the move.
            Assert.Equal(staticBefore, ((Civil.AlignmentCurve)Alignment(db, 0x217).Entities[0]).StartPoint);
        }
    }
}
