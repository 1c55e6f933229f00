/*
 * Checks that sharing a screenshot gives the social connector one image. The image must exist as a
 * file under the persistent data path, and the app's address must come with it. The constructor
 * clears the engine loop and the recorded shares because xUnit builds a new instance for each
 * test.
 */
using System.IO;
using Obtanix.Milero.Scenes.Main;
using UnityEngine;
using Xunit;

namespace Obtanix.Tests.Milero.Main
{
    public class ScreenShotSharerTests
    {
        public ScreenShotSharerTests()
        {
            EngineLoop.Reset();
            SocialConnector.SocialConnector.Shared.Clear();
        }

        [Fact]
        public void SharesTheCapturedFile()
        {
            new ScreenShotSharer().Share();
            // The test keeps stepping the loop until a share is recorded, and gives up at the 5f
            // limit.
            Assert.True(EngineLoop.RunUntil(() => SocialConnector.SocialConnector.Shared.Count > 0, 5f));

            var shared = Assert.Single(SocialConnector.SocialConnector.Shared);
            Assert.StartsWith(Application.persistentDataPath + "/image", shared.imagePath);
            Assert.True(File.Exists(shared.imagePath));
            Assert.Equal("http://www.app-developer.example", shared.url);
        }
    }
}
