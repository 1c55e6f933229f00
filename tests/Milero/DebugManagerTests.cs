/*
 * Builds the Initialize scene on a desktop platform and checks the debug manager's hidden panel,
 * its location and FPS texts, and that its clear-cache toggle starts from and writes back the
 * __cleanCache preference.
 */
using System.Linq;
using Obtanix.Example;
using Obtanix.Milero.Debugging;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Obtanix.Tests.Milero
{
    public class DebugManagerTests
    {
        public DebugManagerTests()
        {
            EngineLoop.Reset();
            // Clears preferences so no stored flag leaks in from another test.
            PlayerPrefs.DeleteAll();
        }

        [Fact]
        public void ShowsTheLocationAndFpsAndKeepsTheClearCacheFlag()
        {
            PlayerPrefs.SetInt("__cleanCache", 1);
            // On a desktop the debug tools move the test GPS.
            Application.platform = RuntimePlatform.LinuxPlayer;
            MenuHost.BuildInitialize(35.6197, 139.7397);
            var debug = DebugManager.Instance;
            var guis = debug.Get<Transform>("DebugGUIs").gameObject;
            var clearCache = debug.Get<Toggle>("clearCacheToggle");
            var texts = new[] { "FpsText", "LatitideText", "LongitudeText" }.Select(x => debug.Get<Text>(x)).ToArray();
            // Two steps of 0.25 s make 4 frames a second, the value both FPS figures show.
            EngineLoop.Step(0.25f);
            EngineLoop.Step(0.25f);

            Assert.False(guis.activeSelf);
            Assert.True(clearCache.isOn);
            Assert.Equal("LAT:35.619700", texts[1].text);
            Assert.Equal("LON:139.739700", texts[2].text);
            Assert.Equal("FPS : 4\nAverageFPS : 4", texts[0].text);

            DebugManager.Instance.Visible = true;
            clearCache.Click();
            // The -1 default tells a written 0 from a missing key.
            Assert.Equal(0, PlayerPrefs.GetInt("__cleanCache", -1));
        }
    }
}
