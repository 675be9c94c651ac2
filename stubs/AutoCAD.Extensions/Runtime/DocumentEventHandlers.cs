// Stand-in for AutoCAD.Extensions.Runtime.DocumentEventHandlers: one handler object of each type per
// document, created on first use with the document (and a logger, where its constructor takes one).
using Autodesk.AutoCAD.ApplicationServices;
using NLog;

namespace AutoCAD.Extensions.Runtime
{
    public static class DocumentEventHandlers
    {
        private static readonly Dictionary<(Document, Type), object> handlers = new Dictionary<(Document, Type), object>();

        public static T Get<T>(Document document) where T : class
        {
            if (!handlers.TryGetValue((document, typeof(T)), out var handler))
            {
                var withLogger = typeof(T).GetConstructor(new[] { typeof(Document), typeof(ILogger) });
                handler = withLogger != null
                    ? withLogger.Invoke(new object[] { document, LogManager.GetLogger(typeof(T).FullName) })
                    : Activator.CreateInstance(typeof(T), document);
                handlers[(document, typeof(T))] = handler;
            }
            return (T)handler;
        }
    }
}
