// Stand-in for the window members of Autodesk.AutoCAD.ApplicationServices.Core.Application: a modal WPF
// window cannot be shown by the host, so showing one fails with a message that says so.
namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static partial class Application
    {
        public static bool? ShowModalWindow(System.Windows.Window window) =>
            throw new InvalidOperationException($"{window.GetType().Name} needs WPF, which cannot run here.");
    }
}
