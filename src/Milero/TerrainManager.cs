/*
 * Holds one terrain instance and answers ground-height queries by raycasting against the scene.
 */
using UnityEngine;

namespace Obtanix.Milero
{
    public class TerrainManager : SingletonBehaviour<TerrainManager>
    {
        private GameObject terrainObject;

        public void Initialize(GameObject prefab)
        {
            Clear();

            terrainObject = Instantiate(prefab);
            terrainObject.transform.SetParent(transform, false);
        }

        public void Clear()
        {
            if (terrainObject != null)
            {
                // Deactivating first takes the old terrain out of physics queries at once, because
                // Destroy only takes effect at the end of the frame.
                terrainObject.gameObject.SetActive(false);
                Destroy(terrainObject);
                terrainObject = null;
            }
        }

        public Vector3 GetPositionOnGround(Vector3 pos)
        {
            RaycastHit hitInfo;
            // Casts straight down from y = 5000 above the given x and z with layer mask 5. For
            // example, (10, 0, 20) hitting ground at 37.5 returns (10, 37.5, 20). With no hit, the
            // input comes back unchanged.
            if (Physics.Raycast(new Vector3(pos.x, 5000f, pos.z), -Vector3.up, out hitInfo, Mathf.Infinity, 5))
            {
                return new Vector3(pos.x, hitInfo.point.y, pos.z);
            }

            return pos;
        }
    }
}
