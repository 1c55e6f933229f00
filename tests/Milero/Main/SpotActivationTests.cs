using System.Collections.Generic;
using System.Linq;
using Obtanix.Milero;
using Obtanix.Milero.Scenes;
using Obtanix.Milero.Scenes.Main;
using Obtanix.Milero.Scenes.Main.UI;
using Obtanix.Milero.SQLs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Obtanix.Tests.Milero.Main
{
    public class SpotActivationTests
    {
        public SpotActivationTests()
        {
            EngineLoop.Reset();
            PlayerPrefs.DeleteAll();
        }

        static SpotIcon IconPrefab()
        {
            var prefab = Scene.Root("Prefabs").Child("SpotIcon");
            var texts = new[] { "Center", "Right", "Left" }.Select(x => prefab.Child(x).Add<Text>()).ToArray();
            prefab.Add<SpotIcon>("centerText", texts[0], "rightText", texts[1], "leftText", texts[2],
                "spotPositionIcon", prefab.Child("Position").Add<Image>(), "bg", prefab.Child("Bg").Add<Image>());
            return prefab.GetComponent<SpotIcon>();
        }

        [Fact]
        public void ActivatesSpotsNearThePlayerAndHidesIconsBehindTheCamera()
        {
            MainScenes.App();
            var root = Scene.Root("Main");
            // On a road along longitude 139.7402, 60 m north of 高輪大木戸跡 (spot 2); 泉岳寺 (3) is 150 m south along it, and
            // 日本橋 (1) is off its north end, 1.2 km away.
            root.Gps(35.63964, 139.7402);
            root.Walk(GpsInfo.GetWorldPosition(35.6500, 139.7402), GpsInfo.GetWorldPosition(35.6360, 139.7402));
            var camera = root.CameraRig();
            var spots = root.Child("Spots").Add<SpotContainer>();
            root.Child("SpotActivator").Add<AutoSpotActivator>();
            var ui = root.Child("SpotIcons");
            var icons = ui.Add<SpotIconContainer>("spotIconPrefab", IconPrefab());
            ui.Add<SpotIconContainerBinder>();
            ui.Add<WorldViewSpotIconLayout>("spotIconCamera", root.Child("UICamera").Add<Camera>(), "spotIconContainer", icons);
            root.SetActive(true);
            Scene.Steps(3);

            var model = new GameObject("SpotModel");
            var entities = Frames.Single(new SpotEntitiesLoadSql(1).Execute());
            spots.Deploy(entities.ToDictionary(x => x, x => (Object)model));
            Scene.Steps(4);

            var player = MainScene.Instance.Player.Position;
            camera.transform.position = player + Vector3.up * 1.5f;
            camera.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            EngineLoop.Step();
            Assert.Equal(new[] { false, true, false }, spots.Spots.Select(x => x.IsActive));
            Assert.Equal(new[] { false, true, true }, entities.Select(x => spots.GetSpotObjectOrDefault(x.SpotId).activeSelf));
            Assert.Equal(new[] { false, true, false }, icons.SpotIcons.Select(x => x.Visible));
            Assert.True(icons.SpotIcons.ElementAt(1).gameObject.activeSelf);

            camera.transform.rotation = Quaternion.identity;
            EngineLoop.Step();
            Assert.Equal(new[] { false, false, false }, icons.SpotIcons.Select(x => x.Visible));
        }
    }
}
