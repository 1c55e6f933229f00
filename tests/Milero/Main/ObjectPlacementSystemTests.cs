using System.Linq;
using Obtanix.Milero.PrefabPlacement;
using UnityEngine;
using Xunit;

namespace Obtanix.Tests.Milero.Main
{
    public class ObjectPlacementSystemTests
    {
        [Fact]
        public void PlaceGeneratesTheNearEntriesAndLaterDestroysFarOnesAsThePlayerMoves()
        {
            using (var host = Start.Main(35.5474, 139.7128))
            {
                // Section 2's buildings from south to north: a house at 六郷, a house and a storehouse beside the start
                // and a shrine gate at 品川寺, 1 km, 15 m, 15 m and 8 km off.
                var system = ObjectPlacementSystem.Instance;
                var map = system.Get<PlacementObjectMap>("map");
                System.Func<bool[]> generated = () => map.AllEntryInfo.OrderBy(x => x.Placement.Position.z).Select(x => x.IsGenerated).ToArray();
                Assert.Equal(new[] { false, true, true, false }, generated());
                Assert.Equal(2, system.transform.Find("Houses").childCount);

                // To 六郷; automatic placement steps up to 3 s apart.
                HostInput.SetLocation(35.5395, 139.7075);
                Assert.True(EngineLoop.RunUntil(() => generated().SequenceEqual(new[] { true, false, false, false }), 20f));
                EngineLoop.Step();
                Assert.Equal(-16093f, Assert.Single(system.transform.Find("Houses").Cast<Transform>()).position.z);
            }
        }
    }
}
