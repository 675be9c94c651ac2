using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace SurfaceLabels
{
public partial class SurfaceLables
{
    /// <summary>
    /// Erases the elevation labels (triangle numbers among them) and the slope labels of the
    /// surface; labels of other surfaces stay.
    /// </summary>
    void RemoveOLDLables(Transaction ta, ObjectId SurfaceID)
    {
        BlockTableRecord ms = (BlockTableRecord)ta.GetObject(SurfaceID.Database.CurrentSpaceId, OpenMode.ForRead);
        foreach (ObjectId id in ms)
        {
            Entity entity = (Entity)ta.GetObject(id, OpenMode.ForRead);
            if ((entity is SurfaceElevationLabel elevationLabel && elevationLabel.FeatureId == SurfaceID)
                || (entity is SurfaceSlopeLabel slopeLabel && slopeLabel.FeatureId == SurfaceID))
            {
                entity.UpgradeOpen();
                entity.Erase();
            }
        }
    }
}
}
