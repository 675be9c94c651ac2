/*
 * Registers SURFACEOFFSET; each run creates a new ExecuteSurfaceOffset and keeps no reference to
 * it.
 */
using Autodesk.AutoCAD.Runtime;

namespace SurfaceOffset
{
    public class Commands
    {
        [CommandMethod("SURFACEOFFSET")]
        public void SurfaceOffset()
        {
            new ExecuteSurfaceOffset();
        }
    }
}
