/*
 * Each test puts a ResourceManager, a CommonAssetPool and a RoadSectionManager on one GameObject.
 * It records every progress value the shared notifier reports. The tests load the common assets
 * into the pool and transfer to road section 1, checking what its resource holds. They also check
 * that an unknown section throws without raising the end event, and load a spot picture as a
 * sprite.
 */
using System.Collections.Generic;
using System.Linq;
using Obtanix.Milero;
using Obtanix.Milero.PrefabPlacement;
using Obtanix.Milero.SQLs;
using UniRx;
using UnityEngine;
using Xunit;

namespace Obtanix.Tests.Milero
{
    // Loads the sample asset bundles (assets/) from the local download server, with the managers wired as in a scene.
    public class ResourceLoadingTests
    {
        readonly RoadSectionManager sections;
        /// <summary>
        /// Progress values in arrival order. Tests check that the last or the largest one reaches
        /// 1.
        /// </summary>
        readonly List<float> progress = new List<float>();
        readonly ScheduledNotifier<ProgressContext<string>> notifier = new ScheduledNotifier<ProgressContext<string>>();

        public ResourceLoadingTests()
        {
            EngineLoop.Reset();
            var managers = new GameObject("Managers");
            managers.AddComponent<ResourceManager>();
            managers.AddComponent<CommonAssetPool>();
            sections = managers.AddComponent<RoadSectionManager>();
            notifier.Subscribe(x => progress.Add(x.Progress));
        }

        static string[] Names(IEnumerable<Object> objects)
        {
            // Unity's == treats destroyed objects as null, and null entries give null. So an
            // absent asset shows as a null name rather than throwing.
            return objects.Select(x => x == null ? null : x.name).ToArray();
        }

        [Fact]
        public void CommonLoadFillsTheMapPrefabAndStoresTheArchitecturePool()
        {
            Frames.Single(ResourceManager.Instance.Common.Load(notifier));

            var pool = CommonAssetPool.Instance;
            Assert.Equal("MapAssetContainer", pool.MapPrefab.name);
            Assert.True(pool.IsArchitectureStored);
            Assert.Equal("Kura", Frames.Single(pool.ArchitectureLoader.Load("Kura")).name);
            Assert.Equal(1f, progress.Last());
        }

        [Fact]
        public void TransferLoadsTheSectionAndRaisesBeginAndEnd()
        {
            var events = new List<string>();
            sections.TransitBegin.Subscribe(_ => events.Add("begin"));
            sections.TransitEnd.Subscribe(_ => events.Add("end " + sections.CurrentSection.Id));

            // The end handler reads CurrentSection when it fires, so "end 1" requires section 1 to
            // be current by then.
            Frames.Collect(sections.Transfer(1, notifier));

            Assert.Equal(new[] { "begin", "end 1" }, events);
            var resource = sections.CurrentResource;
            Assert.Equal("Terrains", resource.TerrainPrefab.name);
            Assert.Equal("Route", resource.RoutePrefab.name);
            var roots = resource.PrefabPlacement.Roots;
            Assert.Equal(new[] { "Houses", "Storehouses" }, roots.Select(x => x.Name));
            Assert.Equal(new[] { "Machiya", "Machiya" }, roots[0].Elements.Select(x => x.PrefabName));
            Assert.Equal(new Vector3(-20f, 0f, 5.5f), roots[1].Elements.Single().Position);
            Assert.Equal(new[] { "TransferTrigger_2" }, Names(resource.RoadSectionTransferTriggerPrefabs));
            Assert.Equal(new[] { "Lantern", "PineTree" }, Names(resource.DecorationPrefabs));
            var spots = resource.SpotMap.OrderBy(x => x.Key.SpotId);
            Assert.Equal(new[] { 1, 2, 3 }, spots.Select(x => x.Key.SpotId));
            // Spot 2 has no asset, which Names turns into the null in the middle.
            Assert.Equal(new[] { "0001", null, "0003" }, Names(spots.Select(x => x.Value)));
            Assert.Equal(1f, progress.Max());
        }

        [Fact]
        public void UnknownSectionFailsToTransfer()
        {
            var ended = false;
            sections.TransitEnd.Subscribe(_ => ended = true);

            // Transfer is called without a notifier here. The failure must surface as an exception
            // and leave no current section.
            Assert.Throws<RoadSectionTransferException>(() => Frames.Collect(sections.Transfer(99)));
            Assert.False(ended);
            Assert.Null(sections.CurrentSection);
        }

        [Fact]
        public void SpotPictureGivesASpriteOfTheTextureSize()
        {
            var spot = Frames.Single(new SpotEntitiesLoadSql(1).Execute()).Single(x => x.SpotId == 3);
            var picture = Frames.Single(new SpotPictureEntitiesLoadSql(spot).Execute()).Last();

            var sprite = Frames.Single(ResourceManager.Instance.SpotPicture.Load(picture));

            Assert.Equal("s3_p2", sprite.texture.name);
            // The rect starts at the origin and spans the whole 800 × 600 texture.
            Assert.Equal(new Rect(0f, 0f, 800f, 600f), sprite.rect);
        }
    }
}
