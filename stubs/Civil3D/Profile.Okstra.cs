// Stand-in for the profile members that the OKSTRA exchange uses (Autodesk.Civil.DatabaseServices): the
// kind of profile (existing ground, layout), its description, its PVIs as a collection and a new layout
// profile of an alignment.
using System.Collections;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil.DatabaseServices
{
    public enum ProfileType { EG = 0, FG = 1 }

    public partial class ProfilePVI
    {
        internal ProfilePVI(double station, double elevation, double radius) { Station = station; Elevation = elevation; RadiusOfCurvature = radius; }
        public double Station { get; }
        public double Elevation { get; }
        /// <summary>The radius of the PVI's vertical curve; 0 where it has none.</summary>
        public double RadiusOfCurvature { get; }
    }

    public partial class ProfilePVICollection : IEnumerable<ProfilePVI>
    {
        private readonly Profile profile;
        internal ProfilePVICollection(Profile profile) { this.profile = profile; }
        public IEnumerator<ProfilePVI> GetEnumerator() => profile.pvis.Select(p => new ProfilePVI(p.Station, p.Elevation, p.Radius)).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public ProfilePVI AddPVI(double station, double elevation) => profile.SetPVI(station, elevation, 0);

        /// <summary>A PVI with a vertical curve of the radius (the PVI there gets the curve where one exists).</summary>
        public ProfilePVI AddPVIArc(double station, double elevation, double radius) => profile.SetPVI(station, elevation, radius);
    }

    public partial class Profile
    {
        public ProfileType ProfileType { get; set; } = ProfileType.FG;
        public string Description { get; set; } = string.Empty;
        public ProfilePVICollection PVIs => new ProfilePVICollection(this);

        internal ProfilePVI SetPVI(double station, double elevation, double radius)
        {
            Database?.TransactionManager.TopTransaction?.Snapshot(this);
            pvis.RemoveAll(p => Math.Abs(p.Station - station) < 1e-6);
            pvis.Add((station, elevation, radius));
            pvis.Sort((a, b) => a.Station.CompareTo(b.Station));
            entities = null;
            return new ProfilePVI(station, elevation, radius);
        }

        public static ObjectId CreateByLayout(string profileName, ObjectId alignmentId, ObjectId layerId, ObjectId styleId, ObjectId labelSetId)
        {
            var db = alignmentId.Database;
            var profile = new Profile { Name = profileName, AlignmentId = alignmentId, ProfileType = ProfileType.FG };
            var id = db.AddObject(profile, db.ModelSpaceId);
            profile.LayerId = layerId;
            return id;
        }
    }
}
