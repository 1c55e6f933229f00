/*
 * Builds a Route with two node groups. A has three nodes forming an L, and B is a two-node line
 * whose first node links to A's last node. The test checks closest-point queries on the whole
 * route and on A's route.
 */
using Obtanix.Milero.AssetBundleScripts.Routing;
using UnityEngine;
using Xunit;

namespace Obtanix.Tests.Milero
{
    public class RouteTests
    {
        public RouteTests()
        {
            EngineLoop.Reset();
        }

        /// <summary>
        /// Adds one RouteNode per position, in order, under a new group parented to the route. It
        /// returns the nodes so the test can link them.
        /// </summary>
        static RouteNode[] Group(Route route, string name, params Vector3[] positions)
        {
            var group = new GameObject(name).AddComponent<RouteNodeGroup>();
            group.transform.SetParent(route.transform);
            var nodes = new RouteNode[positions.Length];
            for (var i = 0; i < positions.Length; i++)
            {
                nodes[i] = new GameObject("Node" + i).AddComponent<RouteNode>();
                nodes[i].transform.SetParent(group.transform);
                nodes[i].transform.position = positions[i];
            }
            return nodes;
        }

        [Fact]
        public void ClosestPointLiesOnTheNearestSegmentOfAnyGroup()
        {
            var route = new GameObject("Route").AddComponent<Route>();
            var first = Group(route, "A", new Vector3(0f, 0f, 0f), new Vector3(10f, 0f, 0f), new Vector3(10f, 0f, 10f));
            var second = Group(route, "B", new Vector3(20f, 0f, 10f), new Vector3(30f, 0f, 10f));
            // B's first node links back to A's last one.
            second[0].Route.Set("connectFirstNode", true).Set("firstNodeConnectionTarget", first[2]);
            route.Refresh();
            EngineLoop.Step();

            // (5, 3, -4) projects onto A's first segment, (0,0,0) to (10,0,0), at (5,0,0).
            Assert.Equal(new Vector3(5f, 0f, 0f), route.GetClosestPoint(new Vector3(5f, 3f, -4f)));
            // (15, 0, 12) lies 2 from the link between A's last node (10,0,10) and B's first
            // (20,0,10), so the link counts as a segment.
            Assert.Equal(new Vector3(15f, 0f, 10f), route.GetClosestPoint(new Vector3(15f, 0f, 12f)));
            // (40, 0, 0) lies beyond B's end, so the answer is clamped to B's last node (30,0,10).
            Assert.Equal(new Vector3(30f, 0f, 10f), route.GetClosestPoint(new Vector3(40f, 0f, 0f)));
            // Through first[0].Route, (14, 0, 4) projects onto A's segment from (10,0,0) to
            // (10,0,10), at a distance of 4.
            Assert.Equal(new Vector3(10f, 0f, 4f), first[0].Route.GetClosestPoint(new Vector3(14f, 0f, 4f)));
        }
    }
}
