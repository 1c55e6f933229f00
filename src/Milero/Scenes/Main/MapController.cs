/*
 * Keeps the 2D map in step with the world. Each LateUpdate it projects world positions through the
 * map camera into UI space to place two location markers. When a new map asset container is
 * attached, it replaces the old one, renumbers its tile depths and fits the background image to
 * it. It also limits the map camera to the container's rect and recenters the camera on the
 * current GPS position.
 */
using System.Linq;
using Obtanix.Milero.AssetBundleScripts.Maps;
using Obtanix.Milero.Scenes.Main.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Obtanix.Milero.Scenes.Main
{
    public class MapController : MonoBehaviour
    {
        [SerializeField]
        private MapCamera mapCameraController;

        [SerializeField]
        private Camera uiCamera;

        [SerializeField]
        private Transform mapAssetParent;

        [SerializeField]
        private GpsLocationIcon locationIcon;

        [SerializeField]
        private Transform virtualLocationIcon;

        [SerializeField]
        private Canvas mapCanvas;

        [SerializeField]
        private Image bgImage;

        [SerializeField]
        private MapAssetContainer mapAssetContainer;

        /// <summary>
        /// A container assigned in the inspector is set up here. Otherwise setup waits for
        /// AttachMapAssetContainer, because the background fit needs a container.
        /// </summary>
        private void Start()
        {
            if (mapAssetContainer != null)
            {
                mapCameraController.Constraint = new MapCameraConstraint(20f, mapAssetContainer.Rect);
                AdjustBgImageTransform();
            }
        }

        /// <summary>
        /// Goes from world to screen through the map camera, then from screen to world through the
        /// UI camera. The screen point's z carries the map camera depth into ScreenToWorldPoint.
        /// </summary>
        public Vector3 WorldToUIPosition(Vector3 worldPosition)
        {
            Vector3 screenPosition = mapCameraController.Camera.WorldToScreenPoint(worldPosition);
            return uiCamera.ScreenToWorldPoint(screenPosition);
        }

        /// <summary>
        /// Only x and z follow the GPS position; the camera keeps its height.
        /// </summary>
        public void ResetCameraPosition()
        {
            var worldPosition = GPS.CurrentWorldPosition;
            mapCameraController.Position = new Vector3(worldPosition.x, mapCameraController.Position.y, worldPosition.z);
        }

        private void LateUpdate()
        {
            var currentUserWorldPosition = GPS.CurrentWorldPosition;

            SetLocationIconPosition(GpsInfo.GetWorldPosition(WalkableMobileGpsManager.Instance.RealLocation), locationIcon.transform);
            SetLocationIconPosition(currentUserWorldPosition, virtualLocationIcon);
        }

        public void AttachMapAssetContainer(MapAssetContainer mapAssetContainer)
        {
            if (this.mapAssetContainer != null)
            {
                Destroy(this.mapAssetContainer.gameObject);
            }

            this.mapAssetContainer = mapAssetContainer;

            this.mapAssetContainer.transform.SetParent(mapAssetParent, false);

            // Grandchildren are ranked by their current local y and set to y = i + 1, taking i as
            // the rank. For example, heights 0.5, 0.2 and 0.9 become 2, 1 and 3. OrderBy is
            // stable, so equal heights keep their child order.
            this.mapAssetContainer.transform
                .OfType<Transform>()
                .SelectMany(x => x.OfType<Transform>())
                .OrderBy(x => x.localPosition.y)
                .ForEach((x, i) =>
                {
                    var localPosition = x.localPosition;
                    localPosition.y = i + 1;
                    x.localPosition = localPosition;
                });

            AdjustBgImageTransform();

            mapCameraController.Constraint = new MapCameraConstraint(20f, this.mapAssetContainer.Rect);

            ResetCameraPosition();
        }

        private void AdjustBgImageTransform()
        {
            Vector2 position = mapAssetContainer.Position;
            Vector2 size = mapAssetContainer.Size;
            // The container's 2D position maps to world x and z; the image keeps its own height.
            bgImage.rectTransform.position = new Vector3(position.x, bgImage.rectTransform.position.y, position.y);

            // The size is expressed as a world (x, 0, z) extent and converted into the image's
            // local axes, whose x and y become the rect size. This way the image spans the
            // container regardless of canvas scale.
            var localSize = bgImage.rectTransform.InverseTransformVector(new Vector3(size.x, 0f, size.y));
            bgImage.rectTransform.SetSize(new Vector2(localSize.x, localSize.y));
        }

        private void SetLocationIconPosition(Vector3 worldPosition, Transform icon)
        {
            var uiPosition = WorldToUIPosition(worldPosition);
            // The icon keeps its own z, so only x and y follow the projected point.
            uiPosition.z = icon.position.z;
            icon.position = uiPosition;
        }
    }
}
