/*
 * Builds the scene for a loaded road section resource. It replaces the terrain, route, map
 * container, spots, placement map, decorations and transfer triggers by instantiating the
 * resource's prefabs and handing each copy to the manager that owns it.
 * RoadSectionTransferTriggerObserver calls it after a section switch succeeds.
 */
using System.Linq;
using Obtanix.Milero.AssetBundleScripts.Maps;
using Obtanix.Milero.AssetBundleScripts.Routing;
using Obtanix.Milero.AssetBundleScripts.RoadSections;
using Obtanix.Milero.Loaders;
using Obtanix.Milero.PrefabPlacement;
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main
{
    public class ResourcePropagator : SingletonBehaviour<ResourcePropagator>
    {
        [SerializeField]
        private RoadSectionTransferTriggerObserver roadSectionTranserTriggerObserver;

        [SerializeField]
        private Transform decorationObjectContainer;

        public void Propagate(RoadSectionResource resource)
        {
            // Terrain goes first because route and spot placement both ask TerrainManager for
            // ground heights.
            TerrainManager.Instance.Initialize(resource.TerrainPrefab as GameObject);

            var route = (resource.RoutePrefab as GameObject).GetComponent<Route>();
            RoutingAgent.Instance.AttachRoute(Instantiate(route));

            var mapAssetContainer = (CommonAssetPool.Instance.MapPrefab as GameObject).GetComponent<MapAssetContainer>();
            MapView.Instance.AttachMapAssetContainer(Instantiate(mapAssetContainer));

            // Deploy raises Deployed, and AutoSpotActivator then reads RoutingAgent.Route, so the
            // route must already be attached at this point.
            SpotContainer.Instance.Deploy(resource.SpotMap);

            var placementMap = new PlacementObjectMap(resource.PrefabPlacement, CommonAssetPool.Instance.ArchitectureLoader, ObjectPlacementSystem.Instance.transform);
            ObjectPlacementSystem.Instance.Initialize(placementMap);

            PropagateDecorations(resource);
            PropagateTriggers(resource);
        }

        public void Clear()
        {
        }

        private void PropagateDecorations(RoadSectionResource resource)
        {
            // Clear previous objects
            foreach (var childTransform in decorationObjectContainer.OfType<Transform>())
            {
                // Destroy is deferred to the end of the frame, so destroying children while
                // enumerating them does not disturb the loop.
                Destroy(childTransform.gameObject);
            }

            // ToArray instantiates every decoration before any is reparented.
            foreach (var decoration in resource.DecorationPrefabs.OfType<GameObject>().Select(x => Instantiate(x)).ToArray())
            {
                decoration.transform.SetParent(decorationObjectContainer, false);
            }
        }

        private void PropagateTriggers(RoadSectionResource resource)
        {
            // The copies are handed to the observer, which reparents them under itself and
            // subscribes to them.
            var triggers = resource.RoadSectionTransferTriggerPrefabs.OfType<GameObject>()
                .Select(x => Instantiate(x))
                .Select(x => x.transform.GetComponentRequired<RoadSectionTransferTrigger>())
                .ToArray();

            roadSectionTranserTriggerObserver.AttachTriggers(triggers);
        }
    }
}
