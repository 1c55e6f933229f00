/*
 * Redeploys the sibling SpotIconContainer from SpotContainer.Instance.Spots each time
 * SpotContainer publishes Deployed. AddTo ties the subscription to this component's lifetime.
 */
using UniRx;
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main.UI
{
    [RequireComponent(typeof(SpotIconContainer))]
    public class SpotIconContainerBinder : MonoBehaviour
    {
        private SpotIconContainer iconContainer;

        private void Awake()
        {
            this.iconContainer = this.GetComponentRequired<SpotIconContainer>();

            // SpotContainer.Instance must already exist when this Awake runs.
            var spotContainer = SpotContainer.Instance;
            spotContainer.Deployed.Subscribe(_ =>
            {
                this.iconContainer.Deploy(spotContainer.Spots);
            }).AddTo(this);
        }
    }
}
