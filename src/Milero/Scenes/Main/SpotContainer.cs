/*
 * Owns the spots of the current road section. Deploy replaces them from a map of spot entities to
 * prefabs, placing each on the terrain at its latitude and longitude. It then raises Deployed so
 * listeners such as AutoSpotActivator can re-evaluate. Scene objects are kept by SpotId for
 * lookup.
 */
using System.Collections.Generic;
using System.Linq;
using Obtanix.Milero.Entities;
using UnityEngine;
using UniRx;

namespace Obtanix.Milero.Scenes.Main
{
    public class SpotContainer : SingletonBehaviour<SpotContainer>
    {
        private readonly Dictionary<int, GameObject> spotObjectMap = new Dictionary<int, GameObject>();

        private readonly List<Spot> spots = new List<Spot>();

        public readonly Subject<SpotContainer> Deployed = new Subject<SpotContainer>();

        public IEnumerable<Spot> Spots
        {
            get { return spots.AsEnumerable(); }
        }

        /// <summary>
        /// Returns null both for unknown ids and for spots deployed without a GameObject prefab.
        /// </summary>
        public GameObject GetSpotObjectOrDefault(int spotId)
        {
            GameObject spotObject;

            if (spotObjectMap.TryGetValue(spotId, out spotObject))
            {
                return spotObject;
            }

            return null;
        }

        public void Deploy(Dictionary<SpotEntity, Object> map)
        {
            Clear();

            map.ForEach(kv =>
            {
                // A value that is not a GameObject becomes null, so no object is created but the
                // spot is still listed.
                var prefab = kv.Value as GameObject;
                var spotData = kv.Key;
                var worldPosition = GpsInfo.GetWorldPosition(spotData.Latitude, spotData.Longitude);
                worldPosition = TerrainManager.Instance.GetPositionOnGround(worldPosition);

                var spotObject = CreateSpotObject(spotData, prefab, worldPosition);

                // Dictionary.Add throws on a repeated SpotId, which ends the deployment before
                // Deployed is raised.
                spotObjectMap.Add(spotData.SpotId, spotObject);
                spots.Add(new Spot(spotData, worldPosition));
            });

            Deployed.OnNext(this);
        }

        private void Clear()
        {
            foreach (GameObject spotObject in spotObjectMap.Values)
            {
                Destroy(spotObject);
            }
            spotObjectMap.Clear();
            spots.Clear();
        }

        private GameObject CreateSpotObject(SpotEntity spotData, GameObject prefab, Vector3 worldPosition)
        {
            if (prefab == null)
            {
                return null;
            }

            // ModelAngle is applied in degrees, around the vertical axis only.
            var rotation = Quaternion.Euler(0f, spotData.ModelAngle, 0f);
            var spotObject = Instantiate(prefab, worldPosition, rotation);
            // The world position is kept, so the object stays where it was placed on the ground.
            spotObject.transform.SetParent(transform, true);
            return spotObject;
        }
    }
}
