/*
 * Top bar for the 2D view. Its 3D button switches to the 3D view with a fade. Its GPS toggle is
 * kept in two-way sync with the map camera's AutoGpsTrace. The 3D button's visibility is set by
 * OnLayerLoad: it is shown outright when a spot is given, and otherwise follows the view that the
 * GPS location requires.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
namespace Obtanix.Milero.Scenes.Main.UI
{
    public class TopMenuBar2D : MonoBehaviour
    {
        [SerializeField]
        private TopMenuBar topMenuBar;
        [SerializeField]
        private Button view3dButton;
        [SerializeField]
        private Toggle gpsPositionToggle;

        [SerializeField]
        private MapCamera mapCameraController;

        private readonly CompositeDisposable requiredViewIdObserve = new CompositeDisposable();

        private void Awake()
        {
            // The toggle starts off; the AutoGpsTrace subscription below then sets it from the
            // property's current value.
            gpsPositionToggle.isOn = false;
            view3dButton.OnClickAsObservable().Subscribe(_ =>
            {
                LoadView(ViewId.View3D);
            });
            gpsPositionToggle.OnValueChangedAsObservable().Subscribe(value =>
            {
                mapCameraController.AutoGpsTrace.Value = value;
            });

            mapCameraController.AutoGpsTrace.Subscribe(value =>
            {
                // This change fires the toggle's own value-changed handler, which writes the same
                // value back to AutoGpsTrace.
                gpsPositionToggle.isOn = value;
            });
        }

        public void OnLayerLoad(MainSceneArgument args)
        {
            // With spot info, the 3D button is always shown and any tracking of the required view
            // id is stopped.
            if (args.SpotInfo != null)
            {
                view3dButton.gameObject.SetActive(true);
                requiredViewIdObserve.Clear();
            }
            else
            {
                ObserveRequiredViewId();
            }
        }

        private void ObserveRequiredViewId()
        {
            // Disposing the earlier subscriptions first keeps repeated calls from stacking
            // handlers.
            requiredViewIdObserve.Clear();

            // Both the read-only wrapper and the subscription go into the composite, so Clear
            // disposes both. The button shows only while the required view is 3D.
            ViewTransitter.RequiredViewId.AddTo(requiredViewIdObserve).Subscribe(id =>
            {
                view3dButton.gameObject.SetActive(id == ViewId.View3D);
            }).AddTo(requiredViewIdObserve);
        }

        private void LoadView(ViewId id)
        {
            // Subscribing starts the transition; its result is ignored.
            ViewTransitter.Transition(id, new FadingTransitEffector()).Subscribe();
        }
    }
}
