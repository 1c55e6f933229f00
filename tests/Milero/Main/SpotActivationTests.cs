using System.Linq;
using Obtanix.Milero.Scenes.Main;
using Obtanix.Milero.Scenes.Main.UI;
using UnityEngine;
using Xunit;

namespace Obtanix.Tests.Milero.Main
{
    public class SpotActivationTests
    {
        [Fact]
        public void ActivatesSpotsNearThePlayerAndHidesIconsBehindTheCamera()
        {
            // On section 1's road, 66 m north of 高輪大木戸跡 (spot 2, no model); 泉岳寺 (3) is 160 m south along it, and
            // 日本橋 (1) is at its north end, 5.8 km away.
            using (var host = Start.Main(35.6396, 139.7406))
            {
                var spots = SpotContainer.Instance;
                var icons = Object.FindObjectOfType<SpotIconContainer>();
                var camera = CameraController.Instance.transform;

                // The camera on the player's shoulders looks south, then north.
                camera.rotation = Quaternion.Euler(0f, 180f, 0f);
                EngineLoop.Step();
                Assert.Equal(new[] { 1, 2, 3 }, spots.Spots.Select(x => x.Entity.SpotId));
                Assert.Equal(new[] { false, true, false }, spots.Spots.Select(x => x.IsActive));
                Assert.Equal(new bool?[] { false, null, true }, spots.Spots.Select(x => spots.GetSpotObjectOrDefault(x.Entity.SpotId)?.activeSelf));
                Assert.Equal(new[] { false, true, false }, icons.SpotIcons.Select(x => x.Visible));
                Assert.True(icons.SpotIcons.ElementAt(1).gameObject.activeSelf);

                camera.rotation = Quaternion.identity;
                EngineLoop.Step();
                Assert.Equal(new[] { false, false, false }, icons.SpotIcons.Select(x => x.Visible));
            }
        }
    }
}
