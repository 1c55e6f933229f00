/*
 * Replaces SpotIcon's instant show and hide with a 0.2-second fade on the sibling CanvasGroup. It
 * marks every BeforeVisibleChange as handled, so the icon never toggles its own GameObject. On
 * each VisibleChanged it cancels any running fade and starts a new one toward the icon's new
 * Visible state.
 */
using UniRx;
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    [RequireComponent(typeof(SpotIcon))]
    public class SpotIconFadeAnimator : MonoBehaviour
    {
        private CompositeDisposable fadeObservation = new CompositeDisposable();

        private CanvasGroup canvasGroup;

        private void Awake()
        {
            this.canvasGroup = this.GetComponentRequired<CanvasGroup>();
            // The composite is disposed together with this component.
            this.fadeObservation.AddTo(this);

            var icon = this.GetComponentRequired<SpotIcon>();
            icon.BeforeVisibleChange += e =>
            {
                e.Handled = true;
            };
            icon.VisibleChanged += changedIcon =>
            {
                // Clearing disposes the previous fade subscription, so two fades never drive the
                // CanvasGroup at once.
                this.fadeObservation.Clear();
                this.canvasGroup.SetActiveWithFade(changedIcon.Visible, 0.2f)
                    .Subscribe().AddTo(this.fadeObservation);
            };
        }
    }
}
