using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Xunit;

namespace Program.Tests
{
    public class IntersectionsTests
    {
        private static List<string> FeatureLineNames(Database db)
        {
            using var ta = db.TransactionManager.StartTransaction();
            return db.GetAllObjectIdsOfType<FeatureLine>().Select(id => ((FeatureLine)ta.GetObject(id, OpenMode.ForRead)).Name).ToList();
        }

        [Fact]
        public void DeleteDropsErasesTheDropsAndLeavesThePlainFeatureLine()
        {
            var (output, doc) = HostRunner.Run(HostRunner.SamplePath("intersection.dwg"), "INTERSECTIONDELETEDROPS", "LIST", "QUIT");

            Assert.Equal(new[] { "Bordlinie" }, FeatureLineNames(doc.Database));
            Assert.DoesNotContain("Tropfen 1", output);
            Assert.Contains("Bordlinie", output);
        }
    }
}
