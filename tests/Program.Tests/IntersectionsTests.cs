/*
 * Runs the intersection commands on the sample drawing through the host, and calls the drop,
 * widening and helper routines directly on the document the host leaves open. Objects are reached
 * by their fixed handles in the sample through Id and Get, inside a transaction from Open that
 * each test disposes with using; none of these tests commits it. The command tests check console
 * output and feature line names, while the helper tests check geometry against worked coordinates.
 */
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Intersections.Model.Common;
using Intersections.Model.ExtendedData;
using Xunit;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;

namespace Program.Tests
{
    public class IntersectionsTests
    {
        /// <summary>The sample opened in the host, with a transaction on it.</summary>
        private static (Database Db, Transaction Ta) Open()
        {
            // Only QUIT is sent, so the host just loads the copy; the returned transaction belongs
            // to the caller, who must dispose it.
            var (_, doc) = HostRunner.Run(HostRunner.SamplePath("intersection.dwg"), "QUIT");
            return (doc.Database, doc.Database.TransactionManager.StartTransaction());
        }

        /// <summary>
        /// A handle not found in the drawing gives ObjectId.Null instead of throwing here.
        /// </summary>
        private static ObjectId Id(Database db, long handle) => db.TryGetObjectId(new Handle(handle), out var id) ? id : ObjectId.Null;

        /// <summary>
        /// Opens for read and casts, so asking for the wrong type fails with InvalidCastException.
        /// </summary>
        private static T Get<T>(Database db, Transaction ta, long handle) where T : DBObject => (T)ta.GetObject(Id(db, handle), OpenMode.ForRead);

        private static List<string> FeatureLineNames(Database db)
        {
            // Uses its own short transaction, so it can be called after a host run when none is
            // open.
            using var ta = db.TransactionManager.StartTransaction();
            return db.GetAllObjectIdsOfType<FeatureLine>().Select(id => ((FeatureLine)ta.GetObject(id, OpenMode.ForRead)).Name).ToList();
        }

        [Fact]
        public void DeleteDropsErasesTheDropsAndLeavesThePlainFeatureLine()
        {
            // LIST is sent after the delete so the output shows what remains once the drops are
            // gone.
            var (output, doc) = HostRunner.Run(HostRunner.SamplePath("intersection.dwg"), "INTERSECTIONDELETEDROPS", "LIST", "QUIT");

            // Only the feature line named Bordlinie survives; the Tropfen lines are erased.
            Assert.Equal(new[] { "Bordlinie" }, FeatureLineNames(doc.Database));
            Assert.DoesNotContain("Tropfen 1", output);
            Assert.Contains("Bordlinie", output);
        }

        [Theory]
        [InlineData("INTERSECTIONSMALLDROP")]
        [InlineData("INTERSECTIONBIGDROP")]
        [InlineData("INTERSECTIONWIDENING")]
        [InlineData("INTERSECTIONEDITDROP")]
        public void TheStartsWithSettingsStopAtWpfAndChangeNothing(string command)
        {
            // The answers name the intersection and the curb and give one empty line before QUIT;
            // the command must stop with the WPF message before it changes the drawing.
            var (output, doc) = HostRunner.Run(HostRunner.SamplePath("intersection.dwg"), command, "Kreuzung 1", "Bordstein NO", "", "QUIT");

            Assert.Contains(command + " failed: it needs WPF", output);
            // The same three feature lines in the same order show that nothing was added or
            // erased.
            Assert.Equal(new[] { "Tropfen 1", "Tropfen 2", "Bordlinie" }, FeatureLineNames(doc.Database));
        }

        [Theory]
        [InlineData(0x10C, true, false)]
        [InlineData(0x10D, false, true)]
        [InlineData(0x10E, false, false)]
        public void DropsAreKnownByTheirDictionary(long handle, bool small, bool big)
        {
            var (db, ta) = Open();
            using (ta)
            {
                // Both checks run on each handle: 0x10C is only a small drop, 0x10D only a big
                // one, and 0x10E neither.
                Assert.Equal(small, ExtensionDictionaryHelper.IsSmallDrop(Id(db, handle), ta));
                Assert.Equal(big, ExtensionDictionaryHelper.IsBigDrop(Id(db, handle), ta));
            }
        }

        /// <summary>
        /// The widening holds its width between the stations; the transitions lead to it over IZ before and
        /// after, starting with a curve of the radius (a straight taper without one).
        /// </summary>
        [Theory]
        [InlineData(25, 0.0200080)]
        [InlineData(0, 1.75 / 30)]
        public void TransitionsLeadToTheWideningOverTheirLength(double radius, double shiftOneMetreIn)
        {
            var (db, ta) = Open();
            using (ta)
            {
                var main = Get<Alignment>(db, ta, 0x100);
                // Opened for write because AddWidening changes its offset information.
                var left = (Alignment)ta.GetObject(Id(db, 0x102), OpenMode.ForWrite);
                left.OffsetAlignmentInfo.AddWidening(100, 150, 5.25);
                // No Widening constructor runs; only AddTransition is called on this instance.
                var widening = (Widening)RuntimeHelpers.GetUninitializedObject(typeof(Widening));
                // With transitions 30 long, the entry runs from 70 to 100 and the exit from 150 to
                // 180, which is where the offsets below change.
                widening.AddTransition(left, 100, 150, 30, radius);

                // Negated so the left edge reads as a positive width: 3.5 outside the widening.
                double Offset(double station)
                {
                    double distance = 0, other = 0;
                    main.DistanceToAlignment(station, left, ref distance, ref other);
                    return -distance;
                }
                Assert.Equal(3.5, Offset(60), 6);
                Assert.Equal(3.5, Offset(70), 6);
                // With radius 0 the shift grows linearly by (5.25 − 3.5) / 30 = 1.75 / 30 per
                // metre, so at 71 it is about 3.5583; the radius-25 row expects its own smaller
                // shift, checked to five decimals.
                Assert.Equal(3.5 + shiftOneMetreIn, Offset(71), 5);
                // 85 is the middle of the entry transition, where both rows reach half the extra
                // width: 3.5 + 1.75 / 2 = 4.375.
                Assert.Equal(4.375, Offset(85), 6);
                Assert.Equal(5.25, Offset(125), 6);
                Assert.Equal(4.375, Offset(165), 6);
                // 179 is one metre before the exit transition ends at 180, mirroring station 71.
                Assert.Equal(3.5 + shiftOneMetreIn, Offset(179), 5);
                Assert.Equal(3.5, Offset(200), 6);
                // Exactly one region must exist after the single AddWidening, with the same length
                // and radius at both ends.
                var region = left.OffsetAlignmentInfo.Regions.Single();
                Assert.Equal((30, radius, 30, radius), (region.EntryTransition.Length, region.EntryTransition.CurveRadius, region.ExitTransition.Length, region.ExitTransition.CurveRadius));
            }
        }

        /// <summary>
        /// The corner of each curb return: its point in the region (the intersection mirrored through the curb return's middle), the main road's
        /// edge on that side, where the edge crosses the secondary road, and the corner angle in gon.
        /// </summary>
        [Theory]
        [InlineData(0x106, "Quadrant NO", "Hauptachse links")]
        [InlineData(0x109, "Quadrant SW", "Hauptachse rechts")]
        public void EachCurbReturnFindsTheMainEdgeOnItsSide(long curb, string region, string edge)
        {
            var (db, ta) = Open();
            using (ta)
            {
                var intersection = Get<Intersection>(db, ta, 0x10A);
                var inside = DropHelper.GetPointIntheRegion(ta, Id(db, curb), intersection);
                var curbReturn = Get<Alignment>(db, ta, curb);
                var middle = curbReturn.GetPointAtDist(curbReturn.Length / 2);
                Assert.Equal(middle + intersection.Location.GetVectorTo(middle), inside);
                // Of the two main edges, the one on the side of the mirrored point is chosen; the
                // returned id is opened to compare its name.
                var chosen = DropHelper.GetMainOffsetAlignmet(Get<Alignment>(db, ta, 0x102), Get<Alignment>(db, ta, 0x103), inside);
                Assert.Equal(edge, ((Alignment)ta.GetObject(chosen, OpenMode.ForRead)).Name);
                var edgeAlignment = (Alignment)ta.GetObject(chosen, OpenMode.ForRead);
                var crossing = DropHelper.GetIntersectionPoint(edgeAlignment, Get<Alignment>(db, ta, 0x101));
                // The edges lie 3.5 either side of the main road, so the left edge crosses the
                // secondary road at y = 3.5 and the right edge at y = −3.5, both at x = 150.
                Assert.Equal(new Point3d(150, edge.EndsWith("links") ? 3.5 : -3.5, 0), crossing);
                Assert.Equal(3.5, DropHelper.GetDistanceFromTheOtherAlignment(Get<Alignment>(db, ta, 0x100), edgeAlignment, intersection.Location), 9);
            }
            // Called after the transaction is disposed and by names rather than ids; 100 gon is a
            // right angle.
            Assert.Equal(100, CivilHelper.GetAlfa("Kreuzung 1", region));
        }

        [Theory]
        [InlineData(false, 2)]
        [InlineData(true, -2)]
        public void OffsetLaneIsTakenNearOrFarFromThePointAndTheOtherErased(bool far, double y)
        {
            var (db, ta) = Open();
            using (ta)
            {
                int before = db.GetAllObjectIdsOfType<Alignment>().Count;
                // A point 50 along the main road is at (50, y), so the road runs along the x axis;
                // with the given point at y = 10, the near lane at offset 2 lies at y = 2 and the
                // far lane at y = −2.
                var lane = DropHelper.CreateOffsetLane(ta, Get<Alignment>(db, ta, 0x100), new Point3d(100, 10, 0), 2, far);
                Assert.Equal(new Point3d(50, y, 0), lane.GetPointAtDist(50));
                // Only one alignment is added in the end, so the lane not taken does not remain.
                Assert.Equal(before + 1, db.GetAllObjectIdsOfType<Alignment>().Count);
            }
        }

        /// <summary>The drop's axis: the secondary road turned about the point by 0.0942478 rad, away from the region.</summary>
        [Fact]
        public void DropAlignmentIsTheSecondaryRoadTurnedAwayFromTheRegion()
        {
            var (db, ta) = Open();
            using (ta)
            {
                var ms = (BlockTableRecord)ta.GetObject(db.ModelSpaceId, OpenMode.ForWrite);
                int before = db.GetAllObjectIdsOfType<Alignment>().Count;
                var pivot = new Point3d(150, 13.5, 0);
                // The secondary road is turned about the pivot, with the two further points passed
                // as given; the result is a new alignment in the opened model space.
                var drop = DropHelper.CreateDropAlignment(ta, ms, Get<Alignment>(db, ta, 0x101), pivot, new Point3d(150, 0, 0), new Point3d(156.5, 7, 0));

                Assert.Equal("Drop_Alignment", drop.Name);
                Assert.Equal(0, drop.GetClosestPointTo(pivot, false).DistanceTo(pivot), 6);
                var direction = drop.GetFirstDerivative(0);
                // The heading of the first derivative at the start must equal π/2 less the turn,
                // to six decimals.
                Assert.Equal(Math.PI / 2 - 0.0942478, Math.Atan2(direction.Y, direction.X), 6);
                Assert.Equal(before + 1, db.GetAllObjectIdsOfType<Alignment>().Count);
            }
        }

        [Fact]
        public void FilletOfTwoLinesTrimsThemToItsTangentPoints()
        {
            var (db, ta) = Open();
            using (ta)
            {
                var ms = (BlockTableRecord)ta.GetObject(db.ModelSpaceId, OpenMode.ForWrite);
                // The two lines meet at right angles at the origin, and both end there.
                var l1 = new Line(new Point3d(10, 0, 0), new Point3d(0, 0, 0));
                var l2 = new Line(new Point3d(0, 10, 0), new Point3d(0, 0, 0));
                // With radius 2 the centre lies 2 from each line at (2, 2), touching them at (2,
                // 0) and (0, 2); the point (5, 5) lies in the quadrant between the lines.
                var arc = DropHelper.CreateFilletOFTwoLines(ta, ms, l1, l2, 2, new Point3d(5, 5, 0));
                Assert.Equal(new Point3d(2, 2, 0), arc.Center);
                // The end points move to the tangent points, because both lines ended at the
                // corner.
                Assert.Equal(new Point3d(2, 0, 0), l1.EndPoint);
                Assert.Equal(new Point3d(0, 2, 0), l2.EndPoint);
                // The quarter arc between them, not the three-quarter one.
                Assert.Equal(Math.PI, arc.Length, 9);
            }
        }

        [Fact]
        public void TangentFromAPointEndsOnTheCircleAndTrimsTheArc()
        {
            var (db, ta) = Open();
            using (ta)
            {
                var ms = (BlockTableRecord)ta.GetObject(db.ModelSpaceId, OpenMode.ForWrite);
                var circle = new Circle(Point3d.Origin, Vector3d.ZAxis, 5);
                var arc = new Arc(Point3d.Origin, 5, 0, Math.PI / 2);
                // The circle and the arc both have radius 5 about the origin, and the tangent is
                // drawn from (10, 0).
                var line = DropHelper.TangentsToCircle(ta, ms, circle, new Point3d(10, 0, 0), arc, new Point3d(0, 10, 0));
                // The tangent point above the axis: 60° round, the radius square to the line; the arc's nearer end moves there.
                Assert.Equal(2.5, line.StartPoint.X, 9);
                // At the tangent point cos θ = 5 / 10, so θ = 60° and the point is (2.5, 5·√3/2).
                Assert.Equal(5 * Math.Sqrt(3) / 2, line.StartPoint.Y, 9);
                Assert.Equal(0, line.StartPoint.GetAsVector().DotProduct(line.EndPoint - line.StartPoint), 9);
                Assert.Equal(0, arc.StartAngle);
                // The arc's end at π/2 is nearer the tangent point than its start at 0, so only
                // the end moves, to π/3.
                Assert.Equal(Math.PI / 3, arc.EndAngle, 9);
            }
        }

        /// <summary>Rebuilding a drop: the new outline takes the old feature line's id, the old outline goes.</summary>
        [Fact]
        public void RebuiltFeatureLineKeepsTheOldIdWithSurfaceElevations()
        {
            var (db, ta) = Open();
            using (ta)
            {
                var ms = (BlockTableRecord)ta.GetObject(db.ModelSpaceId, OpenMode.ForWrite);
                // A closed outline: a line up to (152, 20), a half circle of radius 2 about (150,
                // 20) to (148, 20), and a line back to the start.
                var curves = new List<Curve>
                {
                    new Line(new Point3d(150, 10, 0), new Point3d(152, 20, 0)),
                    new Arc(new Point3d(150, 20, 0), 2, 0, Math.PI),
                    new Line(new Point3d(148, 20, 0), new Point3d(150, 10, 0)),
                };
                var old = Id(db, 0x10C);
                // The old feature line's id goes in as the one to replace.
                var id = CivilHelper.CreateFeatureLine(ta, ms, curves, Vector3d.ZAxis, db.LayerZero, Id(db, 0x10B), old, false);

                Assert.Equal(old, id);
                var line = (FeatureLine)ta.GetObject(id, OpenMode.ForRead);
                var points = ((System.Text.Json.Nodes.JsonArray)DrawingFile.Describe(line)["points"]).Select(p => ((double)p[0], (double)p[1], (double)p[2])).ToList();
                // Only the four ends of the three curves come back as points, rounded to nine
                // decimals; the arc adds no points between its ends.
                Assert.Equal(new[] { (150.0, 10.0), (152.0, 20.0), (148.0, 20.0), (150.0, 10.0) }, points.Select(p => (Math.Round(p.Item1, 9), Math.Round(p.Item2, 9))));
                // The heights lie on the plane 100 + 0.01x + 0.005y; at (150, 10) that gives
                // 101.55.
                Assert.All(points, p => Assert.Equal(100 + 0.01 * p.Item1 + 0.005 * p.Item2, p.Item3, 9));
                // The rebuilt line is marked as a small drop again, like the line it replaced.
                Assert.True(ExtensionDictionaryHelper.IsSmallDrop(id, ta));
                // The count stays at three, so the rebuild replaced a line instead of adding one.
                Assert.Equal(new[] { "Tropfen 1", "Tropfen 2", "Bordlinie" }.Length, db.GetAllObjectIdsOfType<FeatureLine>().Count);
            }
        }
    }
}
