/*
 * Checks how the land-acquisition code reads parcels and their parts from the Map layers of the
 * grunderwerb.dwg sample and places them along its one alignment. OpenSample loads the drawing,
 * makes the chosen features the implied selection that the readers work on, and returns the
 * alignment used for stations. Area sums and part kinds are checked on LaPart lists built by hand,
 * and SetBauKm is checked by placing centroids at known points.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Gis.Map.Platform;
using AutoCAD.Extensions.DatabaseServices;
using Grunderwerb.Geospatial;
using Grunderwerb.Geospatial.Data;
using Xunit;
using Civil = Autodesk.Civil.DatabaseServices;

namespace Program.Tests
{
    public class GrunderwerbGeospatialTests
    {
        /// <summary>Opens the sample and makes the features of the given handles (all when none) the Map selection.</summary>
        private static (Database Db, ObjectId<Civil.Alignment> Alignment) OpenSample(params long[] handles)
        {
            var (_, doc) = HostRunner.Run(HostRunner.SamplePath("grunderwerb.dwg"), "QUIT");
            var db = doc.Database;
            var features = db.GetAllObjectIdsOfType<MapFeature>().Select(id => id.OId);
            doc.Editor.SetImpliedSelection(features.Where(id => handles.Length == 0 || handles.Contains(id.Handle.Value)).ToArray());
            return (db, db.GetAllObjectIdsOfType<Civil.Alignment>().Single());
        }

        /// <summary>
        /// Sets only the fields that the kind and area tests read.
        /// </summary>
        private static LaPart Part(string erwerbsart, string number, double area) => new LaPart { Erwerbsart = erwerbsart, GE_Teilflaeche = number, Area = area };

        [Theory]
        [InlineData("Flurstuecke", true)]
        [InlineData("ax_flurstueck", false)]
        [InlineData("Teilflaechen", null)]
        public void IsAlkisTellsTheDataModelByItsBookingColumn(string layer, bool? expected)
        {
            // Loading the sample makes the layers exist, and the selection plays no part here.
            OpenSample();
            // Flurstuecke gives true and ax_flurstueck gives false, while the parts layer
            // Teilflaechen gives null.
            Assert.Equal(expected, Layers.IsALKIS((AcMapLayer)Layers.GetLayerByName(layer)));
        }

        [Fact]
        public void OnlyTheSelectedFeaturesAreRead()
        {
            // Parcel 13/2 (a curve polygon) and its two parts.
            var (_, alignment) = OpenSample(0x211, 0x312, 0x313);
            // Only the three selected features are read, so one parcel comes back, carrying its
            // two parts.
            var parcels = Layers.GetLayerByName("Flurstuecke").GetAllParcels(Layers.GetLayerByName("Teilflaechen"), alignment, 1, false).ToList();

            var parcel = Assert.Single(parcels);
            Assert.Equal("053456001000130002__", parcel.FLURSTUECKSKENNZEICHEN);
            // The square plus the segment under the arc through (150, 110).
            Assert.Equal(10671.97, parcel.Area, 2);
            Assert.Equal(new[] { "Schmidt", "Gemeinde Musterdorf" }, parcel.Owners.Select(o => o.NACHNAMEODERFIRMA));
            // The two parts supply the acquired and the permanently charged IDs, and with no
            // temporarily charged part that ID is empty.
            Assert.Equal(("10.1 3", "10.1 4", ""), (parcel.ToBeAcuriqedID, parcel.PermanentlyChargedID, parcel.TemporarilyChargedID));
        }

        [Fact]
        public void PartsAreReadPerPieceAndAnEmptyPurposeBecomesAQuestionMark()
        {
            var (_, alignment) = OpenSample();
            // All features are selected, so every part on Teilflaechen is read.
            var parts = Layers.GetLayerByName("Teilflaechen").GetAllLaPart(alignment, 1).ToList();

            // Four features, one of them a multi-polygon of two pieces.
            Assert.Equal(new[] { "10.1 1", "10.1 2", "10.1 2", "10.1 3", "10.1 4" }, parts.Select(p => p.GE_Teilflaeche));
            // Each piece of the multi-polygon becomes its own part, so 10.1 2 appears twice with
            // 500 each, and its empty purpose reads as ?.
            Assert.Equal(new[] { "S", "?", "?", "S", "V" }, parts.Select(p => p.Erwerbszweck));
            Assert.Equal(new[] { 2000.0, 500, 500, 2000, 800 }, parts.Select(p => Math.Round(p.Area, 6)));
            // Baumeter is the station of each part's centroid along the alignment.
            Assert.Equal(new[] { 60.0, 60, 60, 160, 170 }, parts.Select(p => p.Baumeter));
        }

        [Fact]
        public void PartKindsGoByErwerbsartKeywordAndTheirAreasAreSummed()
        {
            var parts = new[]
            {
                Part("zu erwerbende Fläche", "10.1 1", 10.4), Part("Zu Erwerbende Fläche", "10.1 9", 3.3),
                Part("vorübergehend in Anspruch zu nehmen", "10.1 2", 7.5),
                Part("dauernd zu belasten", "10.1 3", 20.5),
                Part("Restflächenerwerb", "10.1 4", 1.4), Part("rückständiger Grunderwerb", "10.1 5", 0.6),
                Part("unbekannt", "", 4),
            };
            // Only the parts list matters for these checks, and the other arguments are null or
            // fixed.
            var parcel = new Parcel(null, null, true, null, parts, false);

            // The kind is matched without regard to case, so both spellings of the acquisition
            // kind count.
            Assert.Equal(new[] { "10.1 1", "10.1 9" }, parcel.ToBeAcquired.Select(p => p.GE_Teilflaeche));
            Assert.True(parcel.HasTemporarilyCharged && parcel.HasPermanentlyCharged && parcel.HasResidualLandAcquisition && parcel.HasBackwardLandAcquisition && parcel.HasUnknownArea);
            // The ID of a kind is the number of its first part.
            Assert.Equal(("10.1 1", "10.1 2", "10.1 3"), (parcel.ToBeAcuriqedID, parcel.TemporarilyChargedID, parcel.PermanentlyChargedID));
            // 10.4 + 3.3 = 13.7, which rounds to 14.
            Assert.Equal(14, parcel.GetToBeAcquiredArea());
            // Rounded once after the sum: 10.4 + 3.3 + 1.4 + 0.6 = 15.7.
            Assert.Equal(16, parcel.GetToBeAcquiredAreaWithResidualandBackwar());
            // 7.5 rounds to 8 under banker's rounding, since 8 is even.
            Assert.Equal(8, parcel.GetTemporarilyChargedArea());
            // Banker's rounding: 20.5 gives 20.
            Assert.Equal(20, parcel.GetpermanentlyChargedArea());
            // 20.5 + 1.4 + 0.6 = 22.5, and banker's rounding gives 22.
            Assert.Equal(22, parcel.GetpermanentlyChargedAreaWithResidualandBackwar());
            // The part of unknown kind, which has no number, gives 4.
            Assert.Equal(4, parcel.GetUnknowArea());
        }

        [Theory]
        [InlineData(50, 50, 60, "0+060.00", 0.06)]
        [InlineData(245.678, 80, 255.68, "0+255.68", 0.26)]
        // Behind the start of the alignment the nearest point is its start.
        [InlineData(-30, 50, 0, "0+000.00", 0)]
        public void BauKmIsTheStationOfTheCentroid(double x, double y, double meter, string text, double km)
        {
            // The text has the form km+meters to two places: 255.68 becomes 0+255.68, and 255.68 /
            // 1000 rounds to km 0.26.
            var (db, alignment) = OpenSample();
            var part = new LaPart { Centroid = new Point3d(x, y, 0) };
            part.SetBauKm(alignment, true);
            Assert.Equal((meter, text, km), (part.Baumeter, part.Baumeterstring, part.Baukilometer));
        }

        [Fact]
        public void AParcelWithoutPartsGetsNoBauKm()
        {
            var (_, alignment) = OpenSample();
            // An empty parts list leaves the station text null, even with a centroid set.
            var parcel = new Parcel(null, null, true, null, new LaPart[0], false) { Centroid = new Point3d(50, 50, 0) };
            parcel.SetBauKm(alignment, false);
            Assert.Null(parcel.Baumeterstring);
        }
    }
}
