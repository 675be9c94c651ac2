// Stand-in for Autodesk.AutoCAD.GraphicsInterface.TransientManager: transient graphics are not drawn
// here; the host writes to the command line what is shown and removed (type and extents).
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.Geometry
{
    public class IntegerCollection : List<int> { }
}

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public enum TransientDrawingMode { DirectShortTerm = 0, Highlight = 1, DirectTopmost = 2, Main = 3, Contrast = 4 }

    public partial class TransientManager
    {
        private readonly List<Drawable> shown = new List<Drawable>();
        public static TransientManager CurrentTransientManager { get; } = new TransientManager();

        /// <summary>
        /// The subDrawingMode and viewportNumbers arguments are ignored here, whereas AutoCAD uses
        /// them to choose how the transient is drawn and in which viewports.
        /// </summary>
        public bool AddTransient(Drawable drawable, TransientDrawingMode mode, int subDrawingMode, Geometry.IntegerCollection viewportNumbers)
        {
            if (drawable == null) throw new ArgumentNullException(nameof(drawable));
            shown.Add(drawable);
            HostCommandLine.Write($"\n[transient {mode}] {Describe(drawable)}\n");
            return true;
        }

        public bool EraseTransient(Drawable drawable, Geometry.IntegerCollection viewportNumbers)
        {
            if (drawable == null || !shown.Remove(drawable)) return false;
            HostCommandLine.Write($"\n[transient removed] {Describe(drawable)}\n");
            return true;
        }

        private static string Describe(Drawable d)
        {
            if (d is not Entity e) return d.GetType().Name;
            var x = e.GeometricExtents;
            return FormattableString.Invariant($"{e.GetType().Name} ({x.MinPoint.X:0.###},{x.MinPoint.Y:0.###})-({x.MaxPoint.X:0.###},{x.MaxPoint.Y:0.###})");
        }
    }
}
