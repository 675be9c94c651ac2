/*
 * Checks the DIN SPEC mapping file and the feature values it derives from drawing objects. A user
 * mapping file path is redirected to a temporary folder to test the lock file that Read(true)
 * creates and disposal removes. The other tests change an object's layer in the sample drawing.
 * They then check which feature values and which element the mapping assigns to it.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Xunit;
using ZENRETIA.ForAutoCAD.AutoCADApi;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.Properties;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;

namespace Program.Tests
{
    public class ZenretiaDinSpecMappingTests
    {
        /// <summary>
        /// Element, feature and domain-value ids that the tests expect the mapping to yield for the
        /// sample drawing.
        /// </summary>
        private static readonly Guid Kerb = new Guid("91350000-0000-0000-0000-000000000001"), Length = new Guid("91350000-0000-0000-0001-000000000001"),
            KerbKind = new Guid("91350000-0000-0000-0001-000000000002"), HighKerb = new Guid("91350000-0000-0000-0002-000000000001");

        [Fact]
        public void TheUserFileIsLockedForItsReaderAndRefusedToAnotherUser()
        {
            var user = new FileInfo(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "DINSPEC Mapping.user.xml"));
            var before = Settings.Default.UserMappingFilePath;
            // The setting is global, so it is restored in the finally block whatever the outcome.
            Settings.Default.UserMappingFilePath = user.FullName;
            try
            {
                // Copies the mapping currently read into the temporary user file, so the lock
                // tests have a file to lock.
                DinspecMappingFile.Read().Save();
                var lockFile = new FileInfo(user.FullName + ".lock");
                using (var mine = DinspecMappingFile.Read(true))
                {
                    Assert.Equal(5, mine.TypeMappings.Count);
                    // The lock file holds the name of the user who holds the lock.
                    Assert.Equal(Environment.UserName, File.ReadAllText(lockFile.FullName));
                    // The same user reads it again under the same lock.
                    Assert.Equal(lockFile.FullName, DinspecMappingFile.Read(true).FileLock.FullName);
                }
                // Disposing the locked reader deletes the lock file.
                Assert.False(lockFile.Exists);

                File.WriteAllText(lockFile.FullName, "jemand");
                // A lock file naming someone else makes a locking read fail with this message.
                Assert.Equal("Mappingfile is already in use by jemand.", Assert.Throws<IOException>(() => DinspecMappingFile.Read(true)).Message);
                // A read without the lock still works while someone else holds it.
                Assert.Equal(5, DinspecMappingFile.Read().TypeMappings.Count);
            }
            finally
            {
                Settings.Default.UserMappingFilePath = before;
                // Deleting recursively also removes any lock file left behind.
                user.Directory.Delete(true);
            }
        }

        [Theory]
        [InlineData("Bordstein Hochbord", true)]
        [InlineData("Gehweg", false)]
        public void MappedFeaturesAreTheObjectsMeasuresAndMatchingDomainValues(string layer, bool hasKind)
        {
            var doc = HostRunner.Run(HostRunner.SamplePath("zenretia-keys.dwg"), "QUIT").Document;
            doc.Database.TryGetObjectId(new Handle(0x100), out var id);
            var mapping = DinspecMappingFile.Read().GetMappingFor(typeof(Line));

            var values = TransactionHelper.Wrap(ta =>
            {
                var line = (Line)ta.GetObject(id, OpenMode.ForWrite);
                line.Layer = layer;
                // The converter multiplies values in metres by 100, so a length of 12.5 m comes
                // back as 1250.
                return mapping.GetMappedFeaturesValues(line, (value, unit) => (decimal)value * (unit == "m" ? 100 : 1));
            });

            Assert.Equal(1250m, values.OfType<DINSPECNumericFeatureValueIdentification>().Single(v => v.FeatureId == Length).Value);
            Assert.Equal(hasKind, values.OfType<DINSPECDomainFeatureValueIdentification>().Any(v => v.FeatureId == KerbKind && v.ValueId == HighKerb));
            // The kerb-kind value is added only on the high-kerb layer; the length is always
            // present.
            Assert.Equal(hasKind ? 2 : 1, values.Length);
            Assert.Equal(Kerb, id.GetDINSPECFeatureSet().ElementId);
        }

        [Theory]
        [InlineData("Schacht", "91350000-0000-0000-0000-000000000003")]
        [InlineData("Baum 12", "91350000-0000-0000-0000-000000000004")]
        [InlineData("Asphalt", null)]
        public void ATypeMappedByPropertyTakesTheElementOfTheMatchingValue(string layer, string element)
        {
            var doc = HostRunner.Run(HostRunner.SamplePath("zenretia-keys.dwg"), "QUIT").Document;
            doc.Database.TryGetObjectId(new Handle(0x103), out var id);
            // Only the layer changes, and the element chosen by the mapping depends on it.
            TransactionHelper.Wrap(ta => ((Entity)ta.GetObject(id, OpenMode.ForWrite)).Layer = layer);

            var set = id.GetDINSPECFeatureSet();

            // A layer that matches no mapped value gives no feature set at all, so null is
            // compared.
            Assert.Equal(element, set?.ElementId.ToString());
            if (set != null) Assert.Empty(set.FeatureValues);
        }
    }
}
