using Obtanix.Milero.Scenes.Main.UI;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main
{
    /// <summary>
    /// Top-down orthographic map camera. Dragging moves it and stops GPS tracing, pinching zooms it;
    /// while AutoGpsTrace is on it follows the GPS position. The constraint is applied every frame.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class MapCamera : MonoBehaviour
    {
        [SerializeField]
        private MapEventListener eventListener;

        private readonly ReactiveProperty<bool> autoGpsTrace = new ReactiveProperty<bool>();

        public Camera Camera
        {
            get { return GetComponent<Camera>(); }
        }

        public Vector3 Position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public IMapCameraConstraint Constraint { get; set; }

        public ReactiveProperty<bool> AutoGpsTrace
        {
            get { return autoGpsTrace; }
        }

        private float UnitsPerPixel
        {
            get { return Camera.orthographicSize * 2f / Camera.pixelHeight; }
        }

        private void Awake()
        {
            eventListener.TranslateBegin += () => autoGpsTrace.Value = false;
            eventListener.Translating += delta =>
            {
                // The map follows the finger, so the camera moves the other way.
                Position -= (transform.right * delta.x + transform.up * delta.y) * UnitsPerPixel;
            };
            eventListener.Scaling += (delta, center) =>
            {
                // Pinching in (a positive delta) shows more of the map.
                Camera.orthographicSize += delta * UnitsPerPixel;
            };
        }

        private void LateUpdate()
        {
            if (autoGpsTrace.Value)
            {
                var gps = GPS.CurrentWorldPosition;
                Position = new Vector3(gps.x, Position.y, gps.z);
            }

            if (Constraint != null)
            {
                Constraint.LimitCameraOrthographicSize(Camera);
                Constraint.LimitPosition(Camera);
            }
        }
    }
}
