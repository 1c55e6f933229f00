/*
 * Every frame, decides which spot icons are shown and places the visible ones on screen over their
 * spots in the 3D world. An icon is shown only if the user's spot setting is on, the spot is
 * active, and the spot point lies in front of the world event camera. Positions are projected from
 * the world camera to screen space and then into the icon camera's space. Deployed also triggers
 * an immediate pass, so new icons are placed as soon as they are created.
 */
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main.UI
{
    public class WorldViewSpotIconLayout : MonoBehaviour
    {
        [SerializeField]
        private Camera spotIconCamera;

        private Camera WorldEventCamera
        {
            get
            {
                return CameraController.Instance.EventCamera;
            }
        }

        [SerializeField]
        private SpotIconContainer spotIconContainer;

        private IEnumerable<SpotIcon> SpotIcons
        {
            get
            {
                return this.spotIconContainer.SpotIcons;
            }
        }

        private void Awake()
        {
            this.spotIconContainer.Deployed.Subscribe(_ =>
            {
                this.Update();
            });
        }

        private void Update()
        {
            // Visibility runs first, so positioning only touches icons already judged visible this
            // frame.
            this.OnUpdateIconVisibles();
            this.OnUpdatePositions();
        }

        private void OnUpdateIconVisibles()
        {
            var spotsActivated = UserSettings.Instance.ActivateSpot.Get()
                ;

            foreach (var icon in this.SpotIcons)
            {
                var visible = false;
                if (spotsActivated && icon.Spot.IsActive)
                {
                    var pos = this.WorldEventCamera.WorldToViewportPoint(this.GetIconPosition(icon));
                    // Viewport z is depth along the camera's view, so a negative value means
                    // behind the camera; e.g. z = -4 hides the icon. Only depth is checked, so a
                    // point off to the side but in front still counts as visible.
                    visible = pos.z >= 0.0f;
                }
                icon.Visible = visible;
                // The position marker is hidden on every icon in this view.
                icon.SpotPositionIconVisible = false;
            }
        }

        private void OnUpdatePositions()
        {
            foreach (var icon in this.SpotIcons)
            {
                if (icon.Visible)
                {
                    var pos = this.WorldEventCamera.WorldToScreenPoint(this.GetIconPosition(icon));
                    pos = this.spotIconCamera.ScreenToWorldPoint(pos);
                    // Keeps the icon's current depth, so only its x and y follow the spot.
                    pos.z = icon.LocationUIPosition.z;
                    // The setter moves the icon so that its marker image, not its pivot, sits on
                    // the projected point.
                    icon.LocationUIPosition = pos;
                }
            }
        }

        private Vector3 GetIconPosition(SpotIcon icon)
        {
            // Aims 1.5 world units above the spot's position.
            return icon.Spot.WorldPosition + Vector3.up * 1.5f;
        }
    }
}
