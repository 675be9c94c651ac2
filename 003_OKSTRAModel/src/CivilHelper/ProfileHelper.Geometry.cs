using Autodesk.Civil.DatabaseServices;

namespace OKSTRA.Model.CivilHelper
{
    public partial class ProfileHelper
    {
        /// <summary>
        /// One profile point per PVI, in station order, with the radius of its vertical curve (0
        /// where it has none).
        /// </summary>
        public static GeometryInfo GetGeometry(ProfilePVICollection pvis) => new GeometryInfo
        {
            ProfileEntities = pvis.Select(pvi => new ProfileEntity { Station = pvi.Station, Elevation = pvi.Elevation, Radius = pvi.RadiusOfCurvature })
                                  .OrderBy(p => p.Station).ToList(),
        };
    }
}
