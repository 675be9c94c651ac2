// Stand-in for AutoCAD.Extensions.Civil.DatabaseServices.SurfaceExtensions: picking a surface of a
// flagged kind on the command line of the active document.
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.EditorInput;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace AutoCAD.Extensions.Civil.DatabaseServices
{
    /// <summary>The kinds of surface a pick admits.</summary>
    public enum FlaggedSurfaceType
    {
        /// <summary>Surfaces that carry elevation or slope labels: TIN surfaces.</summary>
        AnlysisElevationOrSlopeLables
    }

    public static class SurfaceExtensions
    {
        public static PromptEntityIdResult<Surface> PickSurface(string message, FlaggedSurfaceType type)
        {
            var options = new PromptEntityOptions(message);
            options.SetRejectMessage("\nThe object is no TIN surface.");
            options.AddAllowedClass(typeof(TinSurface), false);
            var result = AcApp.DocumentManager.MdiActiveDocument.Editor.GetEntity(options);
            return new PromptEntityIdResult<Surface>(result.Status, result.ObjectId);
        }
    }
}
