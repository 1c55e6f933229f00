/*
 * Wires the three buttons of the top bar, building each action when its button is clicked.
 * Settings opens the orientation-specific settings dialog full screen under the nearest parent
 * Canvas. Menu loads the Menu scene and passes along whether the main scene is in trail mode.
 * Share shares a screenshot.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Obtanix.Milero.Scenes.Main.UI.Settings;

namespace Obtanix.Milero.Scenes.Main.UI
{
    public class TopMenuBar : MonoBehaviour
    {
        [SerializeField]
        private Button settingsButton;
        [SerializeField]
        private Button menuButton;
        [SerializeField]
        private Button shareButton;
        [SerializeField]
        private OrientatedPrefabSelector settingsDialogPrefabSelector;

        protected virtual void Awake()
        {
            settingsButton.onClick.AddListener(() =>
            {
                var settingsDialog = settingsDialogPrefabSelector.Instantiate<SettingsDialog>();
                // The Canvas is looked up at click time, so the dialog goes onto whichever canvas
                // holds the bar then.
                var parent = GetComponentInParent<Canvas>().transform;

                var dialogLauncher = new FullScreenDialogLauncher(settingsDialog, parent);
                dialogLauncher.Launch();

            });

            menuButton.onClick.AddListener(() =>
            {
                // The returned observable is subscribed with no handlers, so its result is ignored
                // here.
                AppMain.LoadScene("Menu", new MenuSceneArgument(false, MainScene.Instance.IsTrailMode)).Subscribe();
            });

            shareButton.onClick.AddListener(() =>
            {
                var sharer = new ScreenShotSharer();
                sharer.Share();
            });
        }
    }
}
