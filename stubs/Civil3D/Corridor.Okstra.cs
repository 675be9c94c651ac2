// Stand-in for the corridor members that the OKSTRA exchange uses (Autodesk.Civil.DatabaseServices): the
// document's corridors, the link codes of a corridor, its description, and the world point of a
// calculated point (from its station and offset on the baseline's alignment).
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil.ApplicationServices
{
    public partial class CivilDocument
    {
        public ObjectIdCollection CorridorCollection => IdsOf<Autodesk.Civil.DatabaseServices.Corridor>();
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    public partial class CalculatedPoint
    {
        internal Alignment Alignment;
        public Point3d XYZ
        {
            get
            {
                var p = StationOffsetElevationToBaseline;
                double x = 0, y = 0;
                Alignment.PointLocation(p.X, p.Y, ref x, ref y);
                return new Point3d(x, y, p.Z);
            }
        }
    }

    public partial class Corridor
    {
        public string Description { get; set; } = string.Empty;

        /// <summary>The codes of the links of all baselines, each once.</summary>
        public string[] GetLinkCodes() => Baselines.SelectMany(b => ((System.Text.Json.Nodes.JsonArray)b.Data["links"]).Select(l => (string)l["code"])).Distinct().ToArray();
    }
}
