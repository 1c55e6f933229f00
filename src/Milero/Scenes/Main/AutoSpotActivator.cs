/*
 * Decides, for each spot, whether it counts as active and whether its scene object is shown, from
 * the player's distance to the route point nearest that spot. A full pass runs whenever spots are
 * deployed or the main scene loads. Otherwise LateUpdate rechecks one spot per frame in
 * round-robin order, so a long spot list costs one distance check per frame.
 */
using System.Linq;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main
{
    public class AutoSpotActivator : MonoBehaviour
    {
        private SpotContainer spotContainer
        {
            get { return SpotContainer.Instance; }
        }

        private int currentUpdateVisibleIndex;

        private int updateVisibleCountPerFrame = 1;

        private float spotActivateDistance = 100f;

        private float spotObjectVisualizeDistance = 500f;

        private void Awake()
        {
            spotContainer.Deployed.Subscribe(_ => Refresh());
            MainScene.Instance.Loaded.Subscribe(arg => Refresh());
        }

        private void LateUpdate()
        {
            UpdateActiveByDistance(updateVisibleCountPerFrame);
        }

        private void Refresh()
        {
            foreach (var spot in spotContainer.Spots)
            {
                UpdateSpotActive(spot);
            }

            currentUpdateVisibleIndex = 0;
        }

        /// <summary>
        /// Example with 3 spots and count 1: successive frames check indices 0, 1 and 2. The index
        /// then reaches 3, which the next call resets to 0, so the cycle starts over.
        /// </summary>
        private void UpdateActiveByDistance(int count)
        {
            if (currentUpdateVisibleIndex >= spotContainer.Spots.Count())
            {
                currentUpdateVisibleIndex = 0;
            }
            var spots = spotContainer.Spots.Skip(currentUpdateVisibleIndex).Take(count);
            foreach (var spot in spots)
            {
                UpdateSpotActive(spot);
            }

            currentUpdateVisibleIndex += count;
        }

        /// <summary>
        /// Distance is measured to the route point closest to the spot, not to the spot itself, so
        /// a spot off the road activates as the player passes its nearest road point. Spots without
        /// a scene object only get the flag.
        /// </summary>
        private void UpdateSpotActive(Spot spot)
        {
            var spotPositionOnRoad = RoutingAgent.Instance.Route.GetClosestPoint(spot.WorldPosition);

            var distance = Vector3.Distance(MainScene.Instance.Player.Position, spotPositionOnRoad);
            spot.IsActive = distance <= spotActivateDistance;

            var spotObject = spotContainer.GetSpotObjectOrDefault(spot.Entity.SpotId);
            if (spotObject != null)
            {
                spotObject.SetActive(distance <= spotObjectVisualizeDistance);
            }
        }
    }
}
