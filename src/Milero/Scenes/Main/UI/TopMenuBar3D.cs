/*
 * Top bar for the 3D view. It returns to the 2D view with a fade and cycles the camera's colour
 * effect. Its spot toggle mirrors the persisted ActivateSpot user setting.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Obtanix.Milero.Scenes.Main.UI
{
    public class TopMenuBar3D : MonoBehaviour
    {
        [SerializeField]
        private TopMenuBar topMenuBar;
        [SerializeField]
        private Button view2dButton;
        [SerializeField]
        private Button colorButton;
        [SerializeField]
        private Toggle spotActiveToggle;

        private void Awake()
        {
            view2dButton.onClick.AddListener(() =>
            {
                ViewTransitter.Transition(ViewId.View2D, new FadingTransitEffector()).Subscribe();
            });

            colorButton.onClick.AddListener(() =>
            {
                var current = CameraController.Instance.CurrentEffect;
                // The cycle is None → Sepia → Grayscale → None; any other current value also leads
                // back to None.
                var next = PlayerCameraEffect.None;

                if (current == PlayerCameraEffect.None) next = PlayerCameraEffect.Sepia;
                else if (current == PlayerCameraEffect.Sepia) next = PlayerCameraEffect.Grayscale;

                CameraController.Instance.CurrentEffect = next;
            });

            // The stored value is set before the listener is added, so loading it does not write
            // it back to the setting.
            spotActiveToggle.isOn = UserSettings.Instance.ActivateSpot.Get();
            spotActiveToggle.onValueChanged.AddListener(val =>
            {
                UserSettings.Instance.ActivateSpot.Set(val);
            });

        }
    }
}
