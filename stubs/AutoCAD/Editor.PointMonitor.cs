// Stand-in for Autodesk.AutoCAD.EditorInput.Editor.PointMonitor: raised as the cursor moves. On the host's
// command line the cursor passes the typed point of a point prompt, so GetPoint raises it there before it
// returns; the tooltip text the handlers add is written to the command line.
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public delegate void PointMonitorEventHandler(object sender, PointMonitorEventArgs e);

    public class InputPointContext
    {
        internal InputPointContext(Point3d point) { RawPoint = point; }
        public Point3d RawPoint { get; }
    }

    public class PointMonitorEventArgs : EventArgs
    {
        private readonly System.Text.StringBuilder toolTip = new System.Text.StringBuilder();
        internal PointMonitorEventArgs(InputPointContext context) { Context = context; }
        public InputPointContext Context { get; }
        public void AppendToolTipText(string text) => toolTip.Append(text);
        internal string ToolTipText => toolTip.ToString();
    }

    public partial class Editor
    {
        public event PointMonitorEventHandler PointMonitor;

        private void MoveCursorTo(Point3d point)
        {
            var e = new PointMonitorEventArgs(new InputPointContext(point));
            PointMonitor?.Invoke(this, e);
            if (e.ToolTipText.Length > 0)
                HostCommandLine.Write("\n[tooltip]" + e.ToolTipText.Replace("\n", " ") + "\n");
        }
    }
}
