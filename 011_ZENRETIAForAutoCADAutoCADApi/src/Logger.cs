/*
 * Shares one NLog logger, named for the UI, across this assembly.
 */
using NLog;

namespace ZENRETIA.ForAutoCAD.AutoCADApi
{
    internal static class Logger
    {
        public static ILogger Instance = LogManager.GetLogger("ZENRETIA.ForAutoCAD.UI");
    }
}
