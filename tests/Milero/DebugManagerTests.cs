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
            var gps = root.Child("GPS").Add<GPS>();
            var testGps = gps.gameObject.Add<TestGpsManager>("latitude", 35.6197, "longitude", 139.7397);
            var transfer = root.Child("Transfer");
            var buttons = new object[8];
            for (var i = 0; i < 4; i++) buttons[i * 2 + 1] = transfer.Child("Button" + i).Add<Button>();
            buttons[0] = "fowardButton";
            buttons[2] = "backButton";
            buttons[4] = "leftButton";
            buttons[6] = "rightButton";
            var controller = transfer.Add<DebugTransferController>(buttons);
            controller.Set("testGpsManager", testGps).Set("gps", gps).Set("speedSlider", transfer.Child("Speed").Add<Slider>());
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
