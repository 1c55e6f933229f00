using System.Collections.Generic;
using Obtanix.Milero;
using Obtanix.Milero.AssetBundleScripts.RoadSections;
using Obtanix.Milero.PrefabPlacement;
using Obtanix.Milero.Scenes.Main;
using UniRx;
using UnityEngine;
using Xunit;

namespace Obtanix.Tests.Milero.Main
{
    public class RoadSectionTransferTriggerObserverTests
    {
        public RoadSectionTransferTriggerObserverTests()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void TransfersWhenThePlayerEntersAnotherSectionsTrigger()
        {
            MainScenes.App();
            var root = Scene.Root("Main");
            root.Gps(35.6197, 139.7397);
            var body = root.Walk(Vector3.zero, GpsInfo.GetWorldPosition(35.6197, 139.7397)).Player.gameObject;
            root.Child("ResourceManager").Add<ResourceManager>();
            var sections = root.Child("RoadSectionManager").Add<RoadSectionManager>();
            root.Child("CommonAssetPool").Add<CommonAssetPool>();
            var observerObject = root.Child("TransferTriggers");
            // The way into section 2 at 品川, a trigger volume the player's body passes through.
            var volume = observerObject.Child("TransferTrigger_2");
            volume.Add<RoadSectionTransferTrigger>("roadSectionId", 2, "target", volume);
            volume.Add<Collider>();
            var observer = observerObject.Add<RoadSectionTransferTriggerObserver>();
            root.Child("ResourcePropagator").Add<ResourcePropagator>("roadSectionTranserTriggerObserver", observer, "decorationObjectContainer", root.Child("Decorations").transform);
            body.tag = "Player";
            var collider = body.AddComponent<Collider>();
            root.SetActive(true);
            Frames.Collect(sections.Initialize(1));
            var events = new List<string>();
            sections.TransitBegin.Subscribe(_ => events.Add("begin " + sections.CurrentSection.Id));
            sections.TransitEnd.Subscribe(_ => events.Add("end " + sections.CurrentSection.Id));
            EngineLoop.Step();

            // Physics does not run in the stand-in: the volume is told that the player's collider entered it.
            volume.SendMessage("OnTriggerEnter", collider);
            Assert.True(EngineLoop.RunUntil(() => events.Count == 2, 10f));

            Assert.Equal(new[] { "begin 1", "end 2" }, events);
            // Propagation begins with section 2's terrain. It stops at the route: the stand-in's bundles hold blank
            // placeholders, and the route placeholder carries no Route to attach.
            Assert.Equal("Terrains(Clone)", TerrainManager.Instance.transform.GetChild(0).name);
        }
    }
}
