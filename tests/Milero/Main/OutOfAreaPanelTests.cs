using Obtanix.Milero;
using Obtanix.Milero.Scenes.Main;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Obtanix.Tests.Milero.Main
{
    public class OutOfAreaPanelTests
    {
        public OutOfAreaPanelTests()
        {
            EngineLoop.Reset();
            PlayerPrefs.DeleteAll();
        }

        [Fact]
        public void TellsHowFarTheNearerPostTownIsWhileOutOfTheArea()
        {
            MainScenes.App();
            var root = Scene.Root("Main");
            // 2345.6 m east of a road running south from 日本橋 (the origin), level with 品川 (7.16 km south, 3.14 km west).
            var at = GpsInfo.GetLocation(new Vector3(2345.6f, 0f, -7150f));
            var gps = root.Gps(at.Latitude, at.Longitude);
            root.Walk(Vector3.zero, new Vector3(0f, 0f, -8000f));
            root.CameraRig();
            root.Views();
            var sections = root.Child("RoadSectionManager").Add<RoadSectionManager>();
            var panel = root.Child("OutOfAreaPanel", false);
            var box = panel.Child("Root", false);
            var text = box.Child("Text").Add<Text>();
            panel.Add<OutOfAreaPanel>("root", box, "text", text);
            root.SetActive(true);
            Frames.Collect(sections.Initialize(1));

            // The map view switches the panel on once a walkable layer has loaded.
            panel.SetActive(true);
            EngineLoop.Step();
            Assert.Equal(GpsLocationType.OutOfArea, ViewTransitter.CurrentGpsLocationType.Value);
            Assert.True(box.activeSelf);
            Assert.Equal("品川まであと2kmと345mです。", text.text);

            gps.Move(new Vector3(-2330f, 0f, 0f));
            Scene.Steps(2);
            Assert.False(box.activeSelf);
        }
    }
}
