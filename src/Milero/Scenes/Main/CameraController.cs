/*
 * Drives the scene camera and a separate render camera that shares its field of view. Pinch
 * gestures zoom it between minFieldOfView and maxFieldOfView. One of three image effects on the
 * render camera is kept enabled to match CurrentEffect. After each render, it picks which
 * ICameraRotator component on the same GameObject sets the transform's rotation. Awake must run
 * first: it collects the rotators, activates the first one, hooks the pinch event, resets the zoom
 * and looks up the effect components that RefreshEffect toggles.
 */
using System.Linq;
using UnityEngine;

using Obtanix.Gestures;
using UnityStandardAssets.ImageEffects;

namespace Obtanix.Milero.Scenes.Main
{
    [RequireComponent(typeof(Camera))]
    public class CameraController : SingletonBehaviour<CameraController>
    {
        [SerializeField]
        private Camera renderCamera;
        [SerializeField]
        private PinchGesture pinchGesture;
        [SerializeField]
        private float maxFieldOfView = 50f;
        [SerializeField]
        private float minFieldOfView = 10f;
        /// <summary>
        /// Not serialized, so always 30: an inactive rotator whose TotalIgnoredEulerAngleMagnitude
        /// goes above this takes over as the active rotator in UpdateRotation.
        /// </summary>
        private float rotatorChangeThreshold = 30f;

        private Camera _camera;
        private ICameraRotator[] rotators;
        private ICameraRotator activeRotator;

        private PlayerCameraEffect currentEffect;

        private ColorCorrectionRamp defaultEffect;
        private ColorCorrectionCurves sepiaColorEffect;
        private Grayscale grayscaleEffect;
        
        public Camera EventCamera
        {
            get
            {
                // Looks up the Camera on this GameObject on first read and caches it;
                // RequireComponent ensures one exists.
                return _camera ?? (_camera = GetComponent<Camera>());
            }
        }

        public RenderTexture RenderTexture
        {
            get
            {
                return renderCamera.targetTexture;
            }
            set
            {
                renderCamera.targetTexture = value;
            }
        }

        public PlayerCameraEffect CurrentEffect
        {
            get
            {
                return currentEffect;
            }
            set
            {
                // Setting the current value again returns early, so the effect components are not
                // toggled a second time.
                if (currentEffect == value)
                {
                    return;
                }

                currentEffect = value;
                RefreshEffect();
            }
        }

        private float FieldOfView
        {
            get
            {
                return EventCamera.fieldOfView;
            }
            set
            {
                // Both cameras are written so the render camera always matches the event camera;
                // the getter reads only the event camera.
                EventCamera.fieldOfView = value;
                renderCamera.fieldOfView = value;
            }
        }

        public bool EnableRendering
        {
            get
            {
                return renderCamera.enabled;
            }
            set
            {
                renderCamera.enabled = value;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // Collects every component on this GameObject that implements ICameraRotator, in
            // GetComponents order; First throws if there is none, so at least one rotator is
            // required.
            rotators = GetComponents<Component>().OfType<ICameraRotator>().ToArray();
            activeRotator = rotators.First();
            activeRotator.IsActive = true;

            pinchGesture.Pinched += OnZoom;

            // The camera starts fully zoomed out.
            FieldOfView = maxFieldOfView;

            defaultEffect = renderCamera.GetComponent<ColorCorrectionRamp>();
            sepiaColorEffect = renderCamera.GetComponent<ColorCorrectionCurves>();
            grayscaleEffect = renderCamera.GetComponent<Grayscale>();

            // Applies the effect for currentEffect's initial value, before any assignment through
            // CurrentEffect.
            RefreshEffect();
        }

        private void RefreshEffect()
        {
            // All three are disabled first so that exactly one is enabled afterwards; any value
            // other than Grayscale or Sepia, None included, falls to the ramp effect.
            grayscaleEffect.enabled = false;
            sepiaColorEffect.enabled = false;
            defaultEffect.enabled = false;

            switch (currentEffect)
            {
                case PlayerCameraEffect.Grayscale:
                    grayscaleEffect.enabled = true;
                    break;
                case PlayerCameraEffect.Sepia:
                    sepiaColorEffect.enabled = true;
                    break;
                default:
                    defaultEffect.enabled = true;
                    break;
            }
        }

        private void OnZoom(float delta, Vector2 center)
        {
            // A positive delta widens the view. Example: at 50 with delta -20, 50 + (-4) = 46; at
            // 50 with delta +20, 54 is clamped back to 50.
            FieldOfView = Mathf.Clamp(FieldOfView + delta * 0.2f, minFieldOfView, maxFieldOfView);
        }

        /// <summary>
        /// Unity calls OnPostRender after this camera renders, so a rotation set here shows from
        /// the next frame.
        /// </summary>
        private void OnPostRender()
        {
            UpdateRotation();
        }

        private void UpdateRotation()
        {
            // Rotators are walked in ascending Priority. The first busy one found clears every
            // other rotator and the loop stops; if none is busy, nothing is cleared.
            foreach (var item in rotators.OrderBy(x => x.Priority).ToArray())
            {
                if (item.IsBusy)
                {
                    foreach (var other in rotators.Except(new[] { item }))
                    {
                        other.Clear();
                    }
                    break;
                }
            }

            // Among the inactive rotators in ascending Priority, the first past the threshold
            // becomes active. The method then returns, so no rotation is applied in the frame of
            // the switch.
            foreach (var rotator in rotators.Except(new[] { activeRotator }).OrderBy(x => x.Priority).ToArray())
            {
                if (rotator.TotalIgnoredEulerAngleMagnitude > rotatorChangeThreshold)
                {
                    rotator.IsActive = true;
                    activeRotator.IsActive = false;
                    activeRotator = rotator;
                    return;
                }
            }

            // A null RequiredRotation leaves the transform's rotation as it is.
            var required = activeRotator.RequiredRotation;
            if (required != null)
            {
                transform.rotation = required.Value;
            }
        }
    }
}
