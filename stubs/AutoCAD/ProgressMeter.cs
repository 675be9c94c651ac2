// Stand-in for Autodesk.AutoCAD.Runtime.ProgressMeter: the progress shown on the host's command line.
using Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.AutoCAD.Runtime
{
    public partial class ProgressMeter : DisposableWrapper
    {
        private int limit, position;

        public void Start(string displayString)
        {
            position = 0;
            HostCommandLine.Write("\n" + displayString);
        }

        public void SetLimit(int max) => limit = max;

        public void MeterProgress() => Interlocked.Increment(ref position);

        /// <summary>
        /// Prints position/limit here; AutoCAD's Stop just ends the meter.
        /// </summary>
        public void Stop() => HostCommandLine.Write($" {position}/{limit}\n");
    }
}
