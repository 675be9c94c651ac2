// Stand-in for AutoCAD.Extensions.NLog.ConfigureExtensions: a log factory per add-in, writing to a log
// file named after the add-in's assembly in the temporary folder.
using System.IO;
using NLog;

namespace AutoCAD.Extensions.NLog
{
    public static class ConfigureExtensions
    {
        public static LogFactory CreateLogFactory(Type addinType)
        {
            var file = Path.Combine(Path.GetTempPath(), addinType.Assembly.GetName().Name + ".log");
            return new LogFactory().Setup().LoadConfiguration(c => c.ForLogger().WriteToFile(file)).LogFactory;
        }
    }
}
