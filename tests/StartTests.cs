using System.Collections.Generic;
using System.IO;
using System.Linq;
using Obtanix.Example;
using Obtanix.Milero;
using Obtanix.Milero.Scenes;
using Obtanix.Milero.Scenes.Main;
using Obtanix.Milero.Scenes.Main.UI;
using Obtanix.Milero.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Obtanix.Tests
{
    // The start, through the example's own set-up: Start pressed on section 2's road between 鈴ヶ森 and 六郷.
    public class StartTests
    {
        public StartTests()
        {
            // Settings saved by other tests are cleared, so each start begins from the defaults.
            PlayerPrefs.DeleteAll();
        }

        [Fact]
        public void StartWalksFromSection2AcrossKawasakiIntoSection3()
        {
            var output = new StringWriter();
            using (var host = new MenuHost(35.5474, 139.7128, output))
            {
                // 六郷の渡し跡, 川崎, 300 m past 川崎 on the way to 鶴見橋, then further into section 3.
                Assert.Equal(0, host.Run(new[] { 35.5395, 139.7075 }, new[] { 35.5311, 139.7029 }, new[] { 35.5290, 139.7008 }, new[] { 35.5200, 139.6915 }));
                Assert.False(host.MainArgument.IsTrailMode);
                Assert.Equal(3, RoadSectionManager.Instance.CurrentSection.Id);
                Assert.Equal(new[] { "田中本陣跡", "鶴見橋", "神奈川台関門跡" }, SpotContainer.Instance.Spots.Select(x => x.Entity.Name1));
            }
            // A trailing '\r' is trimmed so the lines match whichever line ending the writer uses.
            var lines = output.ToString().Split('\n').Select(x => x.TrimEnd('\r')).ToList();
            // Each state report begins with "section "; states[0] is written as the main screen
            // opens.
            var states = lines.Where(x => x.StartsWith("section ")).ToArray();
            // The buildings beside the start are placed as the main screen opens.
            Assert.Matches(@"^section 2 \(品川 - 川崎\), player at -5570, -1520\d, view View3D, [1-9]\d* buildings$", states[0]);
            // The line after the second state lists the spots nearby, with the start spot active.
            Assert.Matches(@"^  spots near: 六郷の渡し跡 \d+ m \(active\)$", lines[lines.IndexOf(states[1]) + 1]);
            // Walking on past 川崎 carries the player into section 2's last trigger, and section 3 comes.
            var begin = lines.LastIndexOf("transfer begins");
            Assert.True(begin > lines.IndexOf(states[2]) && lines.IndexOf("transfer ends: road section 3") > begin);
            // states[4] comes after the transfer and must show section 3 with buildings placed.
            Assert.Matches(@"^section 3 \(川崎 - 神奈川\), .* [1-9]\d* buildings$", states[4]);
        }

        [Fact]
        public void AFailedTransferIsRetriedOnceItsErrorIsDismissed()
        {
            var ends = new List<string>();
            // Counts finished section loads by their log text, matched exactly as it is logged.
            Application.LogCallback log = (message, stack, type) =>
            {
                if (message.StartsWith("end load segument")) ends.Add(message);
            };
            // The host map is kept so it can be put back both before the retry and in finally.
            var map = System.Environment.GetEnvironmentVariable("UNITY_HOST_MAP");
            using (var host = Start.Main(35.5474, 139.7128))
            {
                Application.logMessageReceived += log;
                try
                {
                    // The asset server can't be reached while the walk crosses 川崎.
                    System.Environment.SetEnvironmentVariable("UNITY_HOST_MAP", map.Replace("v2.3/=http://127.0.0.1:8080/", "v2.3/=http://127.0.0.1:9/"));
                    foreach (var fix in new[] { new[] { 35.5395, 139.7075 }, new[] { 35.5311, 139.7029 }, new[] { 35.5290, 139.7008 } })
                    {
                        HostInput.SetLocation(fix[0], fix[1]);
                        // Each fix is held for FixSeconds of game time, or until a box appears,
                        // whichever comes first.
                        var until = Time.time + MenuHost.FixSeconds;
                        EngineLoop.RunUntil(() => Time.time >= until || MessageBoxes.Current != null);
                    }
                    Assert.True(EngineLoop.RunUntil(() => MessageBoxes.Current != null));
                    Assert.Equal("街道の移動に失敗しました。\nリトライします。", MessageBoxes.Current.Text());
                    // The server address is restored before Ok, so the retry can reach it.
                    System.Environment.SetEnvironmentVariable("UNITY_HOST_MAP", map);
                    MessageBoxes.Current.Press(MessageBoxButtonType.Ok);
                    Assert.True(EngineLoop.RunUntil(() => ends.Count > 0));
                    // A few more frames let section 3's spots be set up before they are checked.
                    Scene.Steps(10);
                }
                finally
                {
                    Application.logMessageReceived -= log;
                    System.Environment.SetEnvironmentVariable("UNITY_HOST_MAP", map);
                }
                Assert.Equal(3, RoadSectionManager.Instance.CurrentSection.Id);
                // Exactly one finished load of section 3 is expected; the failed attempt logs
                // none.
                Assert.Equal(new[] { "end load segument 3" }, ends);
                Assert.Equal(new[] { "田中本陣跡", "鶴見橋", "神奈川台関門跡" }, SpotContainer.Instance.Spots.Select(x => x.Entity.Name1));
            }
        }

        [Fact]
        public void StartEndsInTheGpsFailureWhenTheLocationServiceIsOff()
        {
            var output = new StringWriter();
            using (var host = new MenuHost(35.5474, 139.7128, output))
            {
                // Location is turned off as each scene loads, once the host has started with it
                // on. The handler is removed in finally so later tests aren't affected.
                SceneManager.sceneLoaded += LocationOff;
                try
                {
                    // Run returns 1 when the start ends in the GPS failure.
                    Assert.Equal(1, host.Run());
                }
                finally
                {
                    SceneManager.sceneLoaded -= LocationOff;
                }
            }
            Assert.Contains("message box (Ok): " + Messages.GpsEnableConfirm, output.ToString());
            Assert.Contains("message box (Error): GPSの初期化に失敗しました。", output.ToString());
        }

        static void LocationOff(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
        {
            HostInput.LocationEnabledByUser = false;
        }

        [Fact]
        public void MenuTrailButtonOpensMainAtTheSectionsFirstFixedViewSpot()
        {
            using (var host = Start.Main(35.5474, 139.7128))
            {
                Object.FindObjectOfType<TopMenuBar>().Get<Button>("menuButton").onClick.Invoke();
                Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<MenuScene>() != null && Object.FindObjectOfType<MenuButtonOrientatedLayout>() != null));
                Object.FindObjectOfType<MenuScene>().Get<Button>("trailButton").onClick.Invoke();
                Assert.True(EngineLoop.RunUntil(() => MainScene.ExistInstance && MainScene.Instance.IsTrailMode));
                HostInput.SetLocation(35.5395, 139.7075);
                // Thirty frames with a fix at a different place, to show that the player isn't
                // moved to it.
                Scene.Steps(30);

                // 鈴ヶ森, section 2's first fixed view spot; the player stays there whatever the GPS says.
                Assert.Equal("鈴ヶ森", host.MainArgument.SpotInfo.Name);
                // Only x and z are compared, so the height of the player isn't part of the check.
                var spot = GpsInfo.GetWorldPosition(35.5906, 139.7418);
                var player = MainScene.Instance.Player;
                Assert.False(player.TraceGpsPosition);
                Assert.Equal(new Vector2(spot.x, spot.z), new Vector2(player.Position.x, player.Position.z));
            }
        }
    }
}
