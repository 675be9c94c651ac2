// Stand-in for AutoCAD.Extensions.ApplicationServices' document extensions: running an action so that an
// exception is logged and written to the document's command line instead of reaching the host.
using Autodesk.AutoCAD.ApplicationServices;

namespace AutoCAD.Extensions.ApplicationServices
{
    public static class DocumentExtensions
    {
        public static void HandleException(this Document document, Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                NLog.LogManager.GetCurrentClassLogger().Error(e);
                document.Editor.WriteMessage("\n" + HostCommandLine.Describe(e) + "\n");
            }
        }
    }
}
