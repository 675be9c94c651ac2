/*
 * Gives each test its own copy of a sample drawing and feeds the host scripted console lines,
 * returning everything written and the document left open. Test parallelization is turned off for
 * the assembly because tests read the active document after a run, so runs must not overlap.
 */
using AcadHost;
using Autodesk.AutoCAD.ApplicationServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    /// <summary>Runs the stand-in host in-process on a copy of a sample drawing with scripted input.</summary>
    public static class HostRunner
    {
        public static string SamplePath(string sample)
        {
            // A new GUID-named folder per call keeps tests from sharing a drawing or the files
            // commands write beside it; the copy keeps the sample's file name.
            var copy = Path.Combine(Path.GetTempPath(), "acadhost-tests", Guid.NewGuid().ToString("N"), sample);
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(Path.Combine(AppContext.BaseDirectory, "samples", sample), copy);
            return copy;
        }

        public static (string Output, Document Document) Run(string drawing, params string[] lines)
        {
            var output = new StringWriter();
            // The lines are joined with "\n" and one more is added at the end, so the last answer
            // (usually QUIT) is read as a complete line.
            var doc = Host.Run(drawing, new StringReader(string.Join("\n", lines) + "\n"), output);
            return (output.ToString(), doc);
        }
    }
}
