/*
 * EXPANDSURFACE does nothing but construct an ExecuteSurfaceExpand; any work happens in that
 * constructor.
 */
using Autodesk.AutoCAD.Runtime;

namespace ExpandSurface
{
    public class Commands
    {
        [CommandMethod("EXPANDSURFACE")]
        public void ExpandSurface()
        {
            new ExecuteSurfaceExpand();
        }
    }
}
