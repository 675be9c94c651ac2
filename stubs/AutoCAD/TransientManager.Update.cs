// Stand-in for Autodesk.AutoCAD.GraphicsInterface.TransientManager.UpdateTransient: a shown transient is
// redrawn after its geometry changed; the host writes its new extents.
using Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public partial class TransientManager
    {
        public void UpdateTransient(Drawable drawable, Geometry.IntegerCollection viewportNumbers)
        {
            if (drawable != null && shown.Contains(drawable))
                HostCommandLine.Write($"\n[transient updated] {Describe(drawable)}\n");
        }
    }
}
