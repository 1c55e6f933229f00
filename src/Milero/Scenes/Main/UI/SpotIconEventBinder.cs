/*
 * After each deploy of the sibling SpotIconContainer, hooks every new icon's click so it launches
 * SpotInfoDialogLauncher for that icon's entity, parented under the icon's enclosing Canvas.
 */
using UniRx;
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main.UI
{
    [RequireComponent(typeof(SpotIconContainer))]
    public class SpotIconEventBinder : MonoBehaviour
    {
        private void Awake()
        {
            this.GetComponentRequired<SpotIconContainer>()
                .Deployed.Subscribe(this.OnSpotIconContainerDeployed);
        }
        
        private void OnSpotIconContainerDeployed(SpotIconContainer container)
        {
            foreach (var icon in container.SpotIcons)
            {
                // Each deploy creates fresh icons, so every icon receives one handler from this
                // loop.
                icon.Clicked += x =>
                {
                    var parent = x.GetComponentInParent<Canvas>().transform;
                    SpotInfoDialogLauncher.Instance.Launch(x.SpotData, parent);
                };
            }
        }
    }
}
