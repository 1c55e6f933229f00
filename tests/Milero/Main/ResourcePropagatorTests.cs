/*
 * Starts the Main scene near section 2 and checks what its bundles put in place: route nodes,
 * player height, map rectangle, spots, placement entries, transfer triggers and a decoration.
 */
using System.Linq;
using Obtanix.Milero;
using Obtanix.Milero.AssetBundleScripts.Maps;
using Obtanix.Milero.AssetBundleScripts.RoadSections;
using Obtanix.Milero.PrefabPlacement;
using Obtanix.Milero.Scenes;
using Obtanix.Milero.Scenes.Main;
using UnityEngine;
using Xunit;

namespace Obtanix.Tests.Milero.Main
{
    public class ResourcePropagatorTests
    {
        // The Main scene the start builds propagates section 2 as its bundles hold it, with nothing added by hand.
        [Fact]
        public void MainScenePropagatesTheLoadedSectionFromItsBundles()
        {
            using (var host = Start.Main(35.5474, 139.7128))
            {

                Assert.Equal(7, RoutingAgent.Instance.Route.Nodes.Count());
                Assert.Equal(0f, MainScene.Instance.Player.Position.y);
                var map = MapView.Instance.MapController.Get<MapAssetContainer>("mapAssetContainer");
                // Rect takes x, y, width and height, so the map spans x -14500 to 1500 and y
                // -24500 to 1000.
                Assert.Equal(new Rect(-14500f, -24500f, 16000f, 25500f), map.Rect);
                Assert.Equal(new[] { "品川寺", "鈴ヶ森刑場跡", "六郷の渡し跡" }, SpotContainer.Instance.Spots.Select(x => x.Entity.Name1));
                // Spot 5's object is a clone named 0005, so it was instantiated rather than placed
                // in the scene.
                Assert.Equal("0005(Clone)", SpotContainer.Instance.GetSpotObjectOrDefault(5).name);
                Assert.Equal(4, ObjectPlacementSystem.Instance.Get<PlacementObjectMap>("map").AllEntryInfo.Count());
                var triggers = Object.FindObjectOfType<RoadSectionTransferTriggerObserver>().GetComponentsInChildren<RoadSectionTransferTrigger>();
                // Only sections 1 and 3, the neighbours of section 2, get transfer triggers.
                Assert.Equal(new[] { 1, 3 }, triggers.Select(x => x.RoadSectionId));
                Assert.NotNull(Object.FindObjectOfType<ResourcePropagator>().Get<Transform>("decorationObjectContainer").Find("Kappa(Clone)"));
            }
        }
    }
}
