/*
 * Tells the menu scene whether initialization still has to run and whether trail mode applies.
 * Both values are fixed when the object is built.
 */
namespace Obtanix.Milero.Scenes
{
	public class MenuSceneArgument
	{
		public MenuSceneArgument(bool needsInitialize, bool isTrailMode)
		{
			NeedsInitialize = needsInitialize;
			IsTrailMode = isTrailMode;
		}

		/// <summary>
		/// メインから戻ってきた時はfalse(初期化済み)
		/// </summary>
		public bool NeedsInitialize { get; private set; }

		public bool IsTrailMode { get; private set; }
	}
}
