/*
 * Switches camera rendering on and off as this view's visibility changes.
 */
using Obtanix.Milero.Entities;

namespace Obtanix.Milero.Scenes.Main
{
	public class WorldView : ViewBase<WorldView>
	{
		protected override void OnVisibleChanged( bool value )
		{
			CameraController.Instance.EnableRendering = value;
		}
	}
}
