using Xunit;

namespace Program.Tests
{
    public class ExpandSurfaceTests
    {
        [Fact]
        public void ExpandSurfaceQueuesTheHostsExtrapolation()
        {
            var (output, _) = HostRunner.Run(HostRunner.SamplePath("lines.dwg"), "EXPANDSURFACE", "QUIT");

            // The command only queues EXTRAPOLATESURFACE; the host runs it after the command ended.
            Assert.Contains("Command: EXTRAPOLATESURFACE", output);
            Assert.Contains("the surface was extrapolated", output);
        }
    }
}
