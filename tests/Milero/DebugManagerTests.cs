using System.Linq;
using Obtanix.Milero;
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
            PlayerPrefs.DeleteAll();
        }

        [Fact]
        public void ShowsTheLocationAndFpsAndKeepsTheClearCacheFlag()
        {
            PlayerPrefs.SetInt("__cleanCache", 1);
            MainScenes.App();
            var root = Scene.Root("Debug");
            var testGps = root.Gps(35.6197, 139.7397);
            var transfer = root.Child("Transfer");
            System.Func<string, Button> button = name => transfer.Child(name).Add<Button>();
            var controller = transfer.Add<DebugTransferController>("testGpsManager", testGps, "gps", testGps.GetComponent<GPS>(),
                "speedSlider", transfer.Child("Speed").Add<Slider>(), "fowardButton", button("Foward"), "backButton", button("Back"),
                "leftButton", button("Left"), "rightButton", button("Right"));
            var guis = root.Child("DebugGUIs");
            var texts = new[] { "Fps", "Latitude", "Longitude" }.Select(x => guis.Child(x).Add<Text>()).ToArray();
            var clearCache = guis.Child("ClearCache").Add<Toggle>();
            root.Add<DebugManager>("DebugGUIs", guis.transform, "FpsText", texts[0], "LatitideText", texts[1], "LongitudeText", texts[2],
                "moveWithButtonToggle", guis.Child("MoveWithButton").Add<Toggle>(), "clearCacheToggle", clearCache, "debugTransferController", controller);
            root.SetActive(true);
            EngineLoop.Step(0.25f);
            EngineLoop.Step(0.25f);

            Assert.False(guis.activeSelf);
            Assert.True(clearCache.isOn);
            Assert.Equal("LAT:35.619700", texts[1].text);
            Assert.Equal("LON:139.739700", texts[2].text);
            Assert.Equal("FPS : 4\nAverageFPS : 4", texts[0].text);

            DebugManager.Instance.Visible = true;
            clearCache.Click();
            Assert.Equal(0, PlayerPrefs.GetInt("__cleanCache", -1));
        }
    }
}
