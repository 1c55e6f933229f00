/*
 * Writes a placement to JSON with LitJson. It has two roots: one holds the same element twice, and
 * one is empty. The placement is read back through the constructor that takes parsed JSON. Root
 * order, element counts and the second element's name, position and rotation must survive the
 * round trip.
 */
using System.Linq;
using LitJson;
using Obtanix.Milero.PrefabPlacement;
using UnityEngine;
using Xunit;

namespace Obtanix.Tests.Milero
{
    public class PrefabPlacementTests
    {
        public PrefabPlacementTests()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void ReadBackFromWriteJsonKeepsTheRoots()
        {
            var house = new PrefabPlacementElement
            {
                PrefabName = "Machiya",
                AssetPath = "Assets/Architectures/Prefabs/Machiya.prefab",
                Position = new Vector3(1.5f, 0f, -2f),
                Rotation = Quaternion.Euler(0f, 90f, 0f),
                LossyScale = Vector3.one
            };
            var placement = new PrefabPlacement(new[]
            {
                new PrefabPlacementRoot("Houses", new[] { house, house }),
                new PrefabPlacementRoot("Empty", new PrefabPlacementElement[0])
            });
            var writer = new JsonWriter();
            placement.WriteJson(writer);

            // The empty root must come back with zero elements rather than be dropped, since the
            // name and count asserts both include it.
            var read = new PrefabPlacement(JsonMapper.ToObject(writer.ToString()));

            Assert.Equal(new[] { "Houses", "Empty" }, read.Roots.Select(x => x.Name));
            Assert.Equal(new[] { 2, 0 }, read.Roots.Select(x => x.Elements.Length));
            var back = read.Roots[0].Elements[1];
            Assert.Equal("Machiya", back.PrefabName);
            Assert.Equal(house.Position, back.Position);
            Assert.Equal(house.Rotation, back.Rotation);
        }
    }
}
