using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Surface = Autodesk.Civil.DatabaseServices.Surface;

namespace SurfaceLabels
{
    /// <summary>
    /// One instance per document: the labels are deleted by the same SurfaceLables that added them,
    /// so that its change handler is removed from the surface too.
    /// </summary>
    public class Commands
    {
        SurfaceLables surfaceLables;

        [CommandMethod("SURFACELABELS")]
        public void AddSurfaceLabels()
        {
            Settings settings = new Settings(CivilApplication.ActiveDocument);
            PromptEntityIdResult<Surface> result = SurfaceExtensions.PickSurface("\nSelect surface to label", FlaggedSurfaceType.AnlysisElevationOrSlopeLables);
            if (result.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                return;
            settings.SurfaceID = result.PickedEntity;
            surfaceLables = new SurfaceLables(settings);
        }

        [CommandMethod("SURFACELABELSDELETE")]
        public void DeleteSurfaceLabels()
        {
            (surfaceLables ?? new SurfaceLables()).ExecuteDeleteLabels("\nSelect surface to remove labels");
        }
    }
}
