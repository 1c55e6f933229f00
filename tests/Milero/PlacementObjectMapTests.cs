/*
 * Builds a PlacementObjectMap from a single root of elements that all use one prefab, served from
 * a dictionary loader, under a parent moved to x = 100. The first test loads one entry and then
 * destroys it. The second drives the distance-based generation rate and the fps-based generation
 * parameters. The engine loop and PlayerPrefs are reset for each test.
 */
using System.Collections.Generic;
using System.Linq;
using Obtanix.Milero;
using Obtanix.Milero.PrefabPlacement;
using UnityEngine;
using Xunit;

namespace Obtanix.Tests.Milero
{
    public class PlacementObjectMapTests
    {
        readonly Transform parent;

        public PlacementObjectMapTests()
        {
            EngineLoop.Reset();
            PlayerPrefs.DeleteAll();
            parent = new GameObject("Placement").transform;
            // Because of this offset, the position assert in the first test shows that objects are
            // placed at the element's world position, not shifted by the parent.
            parent.position = new Vector3(100f, 0f, 0f);
        }

        /// <summary>
        /// Each position becomes one element with a 90 degree yaw and a scale of 2, all in a root
        /// named Houses.
        /// </summary>
        PlacementObjectMap Map(params Vector3[] positions)
        {
            var elements = positions.Select(x => new PrefabPlacementElement
            {
                PrefabName = "Machiya", Position = x, Rotation = Quaternion.Euler(0f, 90f, 0f), LossyScale = Vector3.one * 2f
            });
            var placement = new PrefabPlacement(new[] { new PrefabPlacementRoot("Houses", elements) });
            var loader = new DictionarySourceLoader<string, Object>(new Dictionary<string, Object> { { "Machiya", new GameObject("Machiya") } });
            return new PlacementObjectMap(placement, loader, parent);
        }

        [Fact]
        public void LoadPlacesTheObjectWhereTheEntrySaysAndDestroyRemovesIt()
        {
            var map = Map(new Vector3(10f, 0f, 5f));
            var entry = map.AllEntryInfo.Single();

            Frames.Single(map.Load(entry.Description));
            Assert.True(entry.IsGenerated);
            var house = parent.Find("Houses").GetChild(0);
            Assert.True(Vector3.Distance(new Vector3(10f, 0f, 5f), house.position) < 1e-4f);
            Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 90f, 0f), house.rotation) < 0.01f);
            // localScale can equal the element's LossyScale of 2 here because the new parent keeps
            // a scale of 1.
            Assert.Equal(Vector3.one * 2f, house.localScale);

            Frames.Single(map.Destroy(entry.Description));
            EngineLoop.Step();
            Assert.False(entry.IsGenerated);
            Assert.Equal(0, parent.Find("Houses").childCount);
        }

        [Fact]
        public void GenerationRateAndParametersFollowDistanceAndFps()
        {
            // Two of four generated objects lie within 50 m; the other two spread 100 m in x (40 in y).
            var map = Map(Vector3.zero, new Vector3(5f, 0f, 0f), new Vector3(100f, 0f, 0f), new Vector3(200f, 40f, 0f), new Vector3(500f, 0f, 0f));
            var distance = new DistanceBasedGenerationRateCalculator(map, () => Vector3.zero);
            Assert.Equal(1f, distance.Calculate(50f));
            // Only the first four entries are loaded, so the fifth, at x = 500, counts among the
            // five entries but not among the generated ones.
            foreach (var entry in map.AllEntryInfo.Take(4)) Frames.Single(map.Load(entry.Description));
            // (2 in range of 5 entries + (1 - 100 / 150)) / 2
            Assert.Equal((0.4f + 1f / 3f) / 2f, distance.Calculate(50f), 4);

            // 35 fps, halfway between minFps 10 and maxFps 60, asks for halfway between 30 m and 1000 m.
            var app = new GameObject("AppMain").AddComponent<AppMain>();
            // Sixty steps of 1/35 each give AverageFps a steady 35 fps.
            for (var i = 0; i < 60; i++) EngineLoop.Step(1f / 35f);
            var fps = new FpsBasedParameterCalculator(() => app.AverageFps);
            var p = new PrefabObjectGeneratorParameter { generateInMerters = 100f };
            fps.Calculate(p, 0.9f);
            // 515 = 30 + (35 - 10) / (60 - 10) × (1000 - 30) = 30 + 0.5 × 970.
            Assert.Equal(515f, p.requiredGenerateInMerters, 2);
            // The range eases toward it from 100 m: two steps of 0.3 of the gap, each scaled by 1 - smaller / larger.
            Assert.Equal(258.01f, p.generateInMerters, 1);
            // With the 0.9 passed to Calculate, 3 × 0.9^15 ≈ 0.6177.
            Assert.Equal(3f * Mathf.Pow(0.9f, 15f), p.currentGenerateSpeed, 4);
            Assert.Equal(10, p.currentGenerateMaxCount);
        }
    }
}
