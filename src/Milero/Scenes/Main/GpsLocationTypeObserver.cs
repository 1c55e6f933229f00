using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main
{
    /// <summary>
    /// Classifies the distance the selector reports: within In2DAreaDistance is the 3D area, within
    /// OutOfAreaDistance the 2D area, and beyond it out of area. Updates every frame while the owner
    /// lives.
    /// </summary>
    public class GpsLocationTypeObserver
    {
        private readonly IGpsLocationDistanceSelector selector;

        private readonly ReactiveProperty<GpsLocationType> current = new ReactiveProperty<GpsLocationType>();

        public ReadOnlyReactiveProperty<GpsLocationType> Current { get; private set; }

        public GpsLocationTypeObserver(Component owner, IGpsLocationDistanceSelector selector)
        {
            this.selector = selector;
            Current = current.ToReadOnlyReactiveProperty();
            owner.UpdateAsObservable().Subscribe(_ => Update()).AddTo(owner);
        }

        public void Update()
        {
            var distance = selector.CurrentDistance;

            if (distance < selector.In2DAreaDistance)
            {
                current.Value = GpsLocationType.In3DArea;
            }
            else if (distance < selector.OutOfAreaDistance)
            {
                current.Value = GpsLocationType.In2DArea;
            }
            else
            {
                current.Value = GpsLocationType.OutOfArea;
            }
        }
    }
}
