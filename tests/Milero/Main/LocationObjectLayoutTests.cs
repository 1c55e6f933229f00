using System.Linq;
using Obtanix.Milero.Scenes.Main;
using Obtanix.Milero.Scenes.Main.UI;
using UnityEngine;
using Xunit;

namespace Obtanix.Tests.Milero.Main
{
    public class LocationObjectLayoutTests
    {
        [Fact]
        public void HidesLowerPriorityLabelsThatOverlap()
        {
            using (var host = Start.Main(35.5474, 139.7128))
            {
                Frames.Collect(ViewTransitter.Transition(ViewId.View2D));
                var layout = Object.FindObjectOfType<LocationObjectLayout>();
                LocationLabel[] labels = null;
                Assert.True(EngineLoop.RunUntil(() => (labels = layout.GetComponentsInChildren<LocationLabel>(true)).Any(x => x.Visible), 10f));
                Scene.Steps(20);

                // Spots' icons come before places' labels: labels at a spot (泉岳寺, 品川寺, 鶴見川) hide, as does the second label
                // of a post town that ends two sections; the rest lie far enough apart at 9.6 pixels a metre.
                var hidden = labels.Where(x => !x.Visible).Select(x => x.Data.Text).OrderBy(x => x, System.StringComparer.Ordinal);
                Assert.Equal(new[] { "品川宿", "品川寺", "川崎宿", "泉岳寺", "鶴見川" }, hidden);
                Assert.Equal(8, labels.Count(x => x.Visible && x.gameObject.activeSelf && x.GetComponent<CanvasGroup>().alpha == 1f));
                Assert.All(layout.GetComponentsInChildren<SpotIcon>(), x => Assert.True(x.Visible));
                var kawasaki = labels.First(x => x.Data.Text == "川崎宿");
                var rokugo = labels.Single(x => x.Data.Text == "六郷川");
                Assert.Equal(9.6f * (kawasaki.LocationWorldPosition - rokugo.LocationWorldPosition).x, (kawasaki.LocationUIPosition - rokugo.LocationUIPosition).x, 1);

                // Deploying again while a pass runs keeps each label as it is until the next pass.
                var shown = labels.Count(x => x.Visible);
                layout.Deploy();
                for (var i = 0; i < 10; i++)
                {
                    EngineLoop.Step();
                    Assert.Equal(shown, labels.Count(x => x.Visible));
                }
            }
        }
    }
}
