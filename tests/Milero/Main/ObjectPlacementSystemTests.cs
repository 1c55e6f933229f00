using System.Collections.Generic;
using System.Linq;
using Obtanix.Milero;
using Obtanix.Milero.PrefabPlacement;
using Obtanix.Milero.Scenes;
using Obtanix.Milero.Scenes.Main;
using UniRx;
using UnityEngine;
using Xunit;

namespace Obtanix.Tests.Milero.Main
{
    public class ObjectPlacementSystemTests : System.IDisposable
    {
        readonly GameObject root;

        public ObjectPlacementSystemTests()
        {
            EngineLoop.Reset();
            // As in the app, UniRx's dispatcher is up before work on other threads reports back to the main thread.
            MainThreadDispatcher.Initialize();
            root = Scene.Root("Main");
        }

        // The system works out what to place on another thread.
        public void Dispose()
        {
            Scene.Close(root);
        }

        [Fact]
        public void PlaceGeneratesTheNearEntriesAndLaterDestroysFarOnesAsThePlayerMoves()
        {
            MainScenes.App();
            var player = root.Child("Player").Add<PlayerTranslator>();
            player.TraceGpsPosition = false;
            root.Child("MainScene").Add<MainScene>("player", player, "m_Enabled", false);
            root.Child("Terrain").Add<TerrainManager>();
            var system = root.Child("ObjectPlacementSystem").Add<ObjectPlacementSystem>();
            root.SetActive(true);
            Scene.Steps(60);

            // Houses along the road, 0 m to 5 km north of the player.
            var north = new[] { 0f, 100f, 200f, 2000f, 5000f };
            var houses = north.Select(z => new PrefabPlacementElement { PrefabName = "Machiya", Position = new Vector3(0f, 0f, z), Rotation = Quaternion.identity, LossyScale = Vector3.one });
            var placement = new PrefabPlacement(new[] { new PrefabPlacementRoot("Houses", houses) });
            var loader = new DictionarySourceLoader<string, Object>(new Dictionary<string, Object> { { "Machiya", new GameObject("Machiya") } });
            var map = new PlacementObjectMap(placement, loader, system.transform);
            System.Func<bool[]> generated = () => map.AllEntryInfo.OrderBy(x => x.Placement.Position.z).Select(x => x.IsGenerated).ToArray();
            system.Initialize(map);

            system.Place();
            Assert.True(EngineLoop.RunUntil(() => generated().Count(x => x) == 3, 10f));
            Assert.Equal(new[] { true, true, true, false, false }, generated());
            Assert.Equal(3, system.transform.Find("Houses").childCount);

            player.Position = new Vector3(0f, 0f, 5000f);
            // Automatic placement steps up to 3 s apart.
            Assert.True(EngineLoop.RunUntil(() => generated().SequenceEqual(new[] { false, false, false, false, true }), 20f));
            EngineLoop.Step();
            Assert.Equal(5000f, system.transform.Find("Houses").GetChild(0).position.z);
        }
    }
}
