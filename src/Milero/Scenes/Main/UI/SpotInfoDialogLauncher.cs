/*
 * Singleton entry point that creates a spot info dialog from the prefab chosen for the current
 * orientation. It hands the dialog its spot and opens it full screen under the given parent.
 */
using UnityEngine;

using Obtanix.Milero.Entities;

namespace Obtanix.Milero.Scenes.Main.UI
{
    public class SpotInfoDialogLauncher : SingletonBehaviour<SpotInfoDialogLauncher>
    {
        [SerializeField]
        private OrientatedPrefabSelector spotInfoDialogPrefabSelector;

        public void Launch(SpotEntity spotEntity, Transform parent)
        {
            var spotInfoDialog = spotInfoDialogPrefabSelector.Instantiate<SpotInfoDialog>();
            // Initialize runs before Launch because the loading that starts when the dialog opens
            // reads the spot.
            spotInfoDialog.Initialize(spotEntity);

            var launcher = new FullScreenDialogLauncher(spotInfoDialog, parent);
            launcher.Launch();
        }
    }
}
