using System.IO;
using Obtanix.Example;
using Xunit;

namespace Obtanix.Tests
{
    // The start, through the example's own set-up: Start pressed between two towns of a section.
    public class StartTests
    {
        [Fact]
        public void StartReachesTheMainSceneInWalkMode()
        {
            var host = new MenuHost(35.5754, 139.7213, TextWriter.Null);
            Assert.Equal(0, host.Run());
            Assert.False(host.MainArgument.IsTrailMode);
        }
    }
}
