/*
 * Checks how quantity mappings are found and stored. The file with no argument gives the built-in
 * defaults until a user file is saved, and then gives only the user file. An explicit file
 * round-trips through Save and Read, and a broken or absent file reads as empty. A quantity
 * expression comes from the nearest mapped type in a type's base chain, one quantity at a time.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;
using ZENRETIA.ForAutoCAD.Mappings.Quantity;

namespace Program.Tests
{
    public class QuantityMappingTests
    {
        /// <summary>
        /// Each call gives a path in its own new random folder. Without content neither the folder
        /// nor the file is created, so Read sees a missing file and Save writes to a fresh folder.
        /// </summary>
        private static FileInfo TempFile(string content = null)
        {
            var file = new FileInfo(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "mapping.xml"));
            if (content != null)
            {
                file.Directory.Create();
                File.WriteAllText(file.FullName, content);
            }
            return file;
        }

        [Fact]
        public void UserFileReplacesTheDefault()
        {
            // Before any user file exists, the defaults are read and include a mapping for Line.
            Assert.Contains(QuantityMappingFile.Read().TypeMappings, m => m.MappedTypeName == typeof(Line).FullName);

            var user = new QuantityMappingFile(new[] { new TypeMapping { MappedTypeName = "User.Type", LengthProperty = "L" } });
            // Save without an argument writes the user mapping file, which Read without an
            // argument picks up from then on.
            user.Save();
            try
            {
                var read = QuantityMappingFile.Read();
                // Only the user's single type comes back, so the user file replaces the defaults
                // rather than adding to them.
                Assert.Equal(new[] { "User.Type" }, read.TypeMappings.Select(m => m.MappedTypeName));
            }
            finally
            {
                // Deleting the user file brings back the defaults for the other tests, which read
                // the parameterless file too.
                QuantityMappingFile.UserMappingFile.Delete();
            }
        }

        [Fact]
        public void BrokenOrMissingFileReadsAsEmpty()
        {
            // Truncated XML gives an empty list instead of an exception.
            Assert.Empty(QuantityMappingFile.Read(TempFile("<QuantityMappingFile><TypeMappings>")).TypeMappings);
            Assert.Empty(QuantityMappingFile.Read(TempFile()).TypeMappings);
        }

        [Fact]
        public void SaveThenReadKeepsTheMappings()
        {
            var file = TempFile();
            new QuantityMappingFile(new[]
            {
                new TypeMapping { MappedTypeName = "A", LengthProperty = "Length", AreaProperty = "Area" },
                new TypeMapping { MappedTypeName = "B", VolumeProperty = "MassProperties.Volume" },
            }).Save(file);

            var read = QuantityMappingFile.Read(file).TypeMappings;
            Assert.Equal(new[] { "A", "B" }, read.Select(m => m.MappedTypeName));
            Assert.Equal("Area", read[0].AreaProperty);
            // A property left unset when saving reads back as null, not as an empty string.
            Assert.Null(read[0].VolumeProperty);
            Assert.Equal("MassProperties.Volume", read[1].VolumeProperty);
        }

        [Fact]
        public void ExpressionComesFromTheMostDerivedTypeAndFallsBackToTheBase()
        {
            var mappings = QuantityMappingFile.Read(QuantityMappingFile.DefaultMappingFile);

            // Polyline maps its own area; Line has none and takes Curve's.
            Assert.Equal("Length", typeof(Polyline).GetQuantityExpression(mappings, QuantityUnitType.Length));
            Assert.Equal("Area", typeof(Line).GetQuantityExpression(mappings, QuantityUnitType.Area));
            // Null means no type in Line's base chain maps a volume.
            Assert.Null(typeof(Line).GetQuantityExpression(mappings, QuantityUnitType.Volume));
            // Count gives an empty string, which is kept apart from the null of an unmapped
            // quantity.
            Assert.Equal(string.Empty, typeof(Line).GetQuantityExpression(mappings, QuantityUnitType.Count));

            var derived = new QuantityMappingFile(new[]
            {
                new TypeMapping { MappedTypeName = typeof(Curve).FullName, AreaProperty = "Area", LengthProperty = "Base" },
                new TypeMapping { MappedTypeName = typeof(Line).FullName, AreaProperty = "Own" },
            });
            Assert.Equal("Own", typeof(Line).GetQuantityExpression(derived, QuantityUnitType.Area));
            // The fallback works per quantity: Line's own entry has no length, so Curve's length
            // is used even though Line's area wins.
            Assert.Equal("Base", typeof(Line).GetQuantityExpression(derived, QuantityUnitType.Length));
        }
    }
}
