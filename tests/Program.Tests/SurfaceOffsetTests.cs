/*
 * Checks the surface offset feature. The command fails in the headless host for lack of WPF, so
 * the algorithm is called directly on a plane TIN surface. The resulting surface is named from the
 * source name and the distance. It is then compared point by point with the source.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using SurfaceOffset.Helpers;
using Xunit;

namespace Program.Tests
{
    public class SurfaceOffsetTests
    {
        [Fact]
        public void SurfaceOffsetNeedsWpf()
        {
            var (output, _) = HostRunner.Run(HostRunner.SamplePath("surfaces.dwg"), "SURFACEOFFSET", "QUIT");

            Assert.Contains("SURFACEOFFSET failed: it needs WPF", output);
        }

        [Fact]
        public void OffsetOfATiltedPlaneLiesTheDistanceAlongItsNormal()
        {
            var (_, doc) = HostRunner.Run(HostRunner.SamplePath("surfaces.dwg"), "QUIT");
            var db = doc.Database;
            db.TryGetObjectId(new Handle(0x110), out var planeId);

            // Offsets surface 0x110 by a distance of 2 without going through the command's dialog.
            GeometryModification.ExecuteAlgorithm(planeId, 2);

            using var ta = db.TransactionManager.StartTransaction();
            var surfaces = CivilDocument.GetCivilDocument(db).GetSurfaceIds().Select(id => (TinSurface)ta.GetObject(id, OpenMode.ForRead)).ToList();
            var plane = surfaces.Single(s => s.Name == "Ebene");
            var offset = surfaces.Single(s => s.Name == "Ebene-Offset-2");
            // The plane z = 10 + 0.1x + 0.05y moved 2 along its normal rises 2 * sqrt(1 + 0.1² + 0.05²).
            Assert.Equal(plane.FindElevationAtXY(8, 4) + 2 * Math.Sqrt(1.0125), offset.FindElevationAtXY(8, 4), 6);
            Assert.Equal(plane.FindElevationAtXY(15, 7) + 2 * Math.Sqrt(1.0125), offset.FindElevationAtXY(15, 7), 6);
            // The solid, its faces and the lines are gone again.
            var space = (BlockTableRecord)ta.GetObject(db.ModelSpaceId, OpenMode.ForRead);
            // The check covers all of model space, not only what the algorithm added.
            Assert.DoesNotContain(space.Cast<ObjectId>(), id => ta.GetObject(id, OpenMode.ForRead) is Solid3d or Region or Line);
        }
    }
}
