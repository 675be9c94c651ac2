// Stand-in for AutoCAD.Extensions.ApplicationServices.DocumentExtensions.HandleException: runs a command's
// work and reports a failure on the document's command line instead of letting it reach the host.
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
                document.Editor.WriteMessage($"\nError: {HostCommandLine.Describe(e)}\n");
            }
        }
    }
}
