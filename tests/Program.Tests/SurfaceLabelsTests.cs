/*
 * Runs the surface-label commands in the host on a sample drawing and checks which SurfaceLabel
 * entities are left in model space. It also builds a Settings object directly and assigns a
 * surface to it. The limits and the default style are then expected to come from that surface and
 * from the drawing.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using SurfaceLabels;
using Xunit;

namespace Program.Tests
{
    public class SurfaceLabelsTests
    {
        /// <summary>
        /// Handles are listed in model-space order, so the expected arrays depend on that order as
        /// well as on the labels found.
        /// </summary>
        private static List<string> LabelHandles(Database db)
        {
            using var ta = db.TransactionManager.StartTransaction();
            var space = (BlockTableRecord)ta.GetObject(db.ModelSpaceId, OpenMode.ForRead);
            return space.Cast<ObjectId>().Where(id => ta.GetObject(id, OpenMode.ForRead) is SurfaceLabel).Select(id => id.Handle.ToString()).ToList();
        }

        [Fact]
        public void SurfaceLabelsNeedsWpf()
        {
            // The command gets the surface handle, then QUIT.
            var (output, doc) = HostRunner.Run(HostRunner.SamplePath("surfaces.dwg"), "SURFACELABELS", "111", "QUIT");

            Assert.Contains("it needs WPF", output);
            // The failed command leaves all five labels of the drawing in place.
            Assert.Equal(new[] { "120", "121", "122", "123", "124" }, LabelHandles(doc.Database));
        }

        [Fact]
        public void DeleteErasesThePickedSurfacesLabelsOnly()
        {
            var (output, doc) = HostRunner.Run(HostRunner.SamplePath("surfaces.dwg"), "SURFACELABELSDELETE", "110", "QUIT");

            // Only 123 and 124 remain, so 120 to 122 are the labels of surface 110.
            Assert.Equal(new[] { "123", "124" }, LabelHandles(doc.Database));
        }

        [Fact]
        public void SettingsTakeTheLimitsFromThePickedSurface()
        {
            var (_, doc) = HostRunner.Run(HostRunner.SamplePath("surfaces.dwg"), "QUIT");
            doc.Database.TryGetObjectId(new Handle(0x110), out var planeId);

            var settings = new Settings(CivilDocument.GetCivilDocument(doc.Database)) { IsElevationLessThan = true, ElevationLessThan = 99 };
            // The surface is set after the initializer, so the 99 given there is replaced by the
            // surface's own maximum.
            settings.SurfaceID = planeId;

            Assert.Equal(12.5, settings.ElevationLessThan, 9);
            Assert.Equal(10, settings.ElevationGreaterThan, 9);
            // The plane z = 10 + 0.1x + 0.05y has the grade sqrt(0.1² + 0.05²) everywhere, in percent.
            Assert.Equal(Math.Sqrt(0.0125) * 100, settings.SlopeLessThan, 9);
            Assert.Equal(Math.Sqrt(0.0125) * 100, settings.SlopeGreaterThan, 9);
            // Styles come by name from the drawing: the first elevation style in name order.
            Assert.Equal("Dreiecksnummer", settings.ElevationStyle);
            Assert.Equal("101", settings.ElevationStyleID.Handle.ToString());
        }
    }
}
