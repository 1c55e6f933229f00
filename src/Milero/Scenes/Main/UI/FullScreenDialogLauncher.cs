/*
 * Opens a dialog under the given parent, locking orientation at once and turning camera rendering
 * off once the dialog opens; before it closes, orientation is unlocked and rendering resumes only
 * if the current view is 3D.
 */
using Obtanix.Milero.UI;
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main.UI
{
	public class FullScreenDialogLauncher
	{
		private readonly Dialog dialog;

		private readonly Transform parent;

		public FullScreenDialogLauncher(Dialog dialog, Transform parent)
		{
			this.dialog = dialog;
			this.parent = parent;
		}

		public void Launch()
		{
			dialog.transform.SetParent(parent, false);
			AppMain.Instance.LockScreenOrientation(true);
			dialog.Opened += delegate
			{
				CameraController.Instance.EnableRendering = false;
			};
			dialog.BeforeClose += delegate
			{
				AppMain.Instance.LockScreenOrientation(false);
				CameraController.Instance.EnableRendering = ViewTransitter.CurrentId == ViewId.View3D;
			};
			dialog.Open();
		}
	}
}
