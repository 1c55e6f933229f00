/*
 * Checks that starting off the road puts the 2D view out of the area and shows the panel with the
 * distance to the nearer post town, and that coming back onto the road hides it.
 */
using Obtanix.Milero;
using Obtanix.Milero.Scenes.Main;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Obtanix.Tests.Milero.Main
{
    public class OutOfAreaPanelTests
    {
        [Fact]
        public void TellsHowFarTheNearerPostTownIsWhileOutOfTheArea()
        {
            // 2350.3 m west of section 2's road, 3.1 km from 品川 and 7.8 km from 川崎.
            using (var host = Start.Main(35.60, 139.7157))
            {
                Frames.Collect(ViewTransitter.Transition(ViewId.View2D));
                var panel = Object.FindObjectOfType<OutOfAreaPanel>();
                var box = panel.Get<GameObject>("root");
                EngineLoop.Step();
                Assert.Equal(GpsLocationType.OutOfArea, ViewTransitter.CurrentGpsLocationType.Value);
                Assert.True(box.activeSelf);
                // The 2350.3 m shows as 2 km and 350 m.
                Assert.Equal("品川まであと2kmと350mです。", panel.Get<Text>("text").text);

                // Back on the road.
                HostInput.SetLocation(35.6002, 139.7417);
                Scene.Steps(2);
                Assert.False(box.activeSelf);
            }
        }
    }
}
