// Stand-in for Autodesk.AutoCAD.Runtime.ProgressMeter: the host shows the task on its command line when
// it starts and when it ends.
namespace Autodesk.AutoCAD.Runtime
{
    public partial class ProgressMeter : IDisposable
    {
        private int limit, position;
        private string task;
        public void SetLimit(int max) => limit = max;
        public void Start(string displayString) { task = displayString; position = 0; ApplicationServices.HostCommandLine.Write($"\n{task}...\n"); }
        public void MeterProgress() => position++;
        public void Stop() => ApplicationServices.HostCommandLine.Write($"\n{task}: {Math.Min(position, limit)} of {limit} done.\n");
        public void Dispose() { }
    }
}
