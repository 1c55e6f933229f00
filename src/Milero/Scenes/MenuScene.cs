using System.Linq;
using Obtanix.Milero.Scenes.Menu;
using Obtanix.Milero.SQLs;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero.Scenes
{
	/// <summary>
	/// メニュー画面。初期化が要るときはInitializeLayerで済ませてから、
	/// 歩行モードか、今の区間の固定視点での散策モードでメイン画面を開きます。
	/// </summary>
	public class MenuScene : MonoBehaviour
	{
		[SerializeField]
		private InitializeLayer initializeLayer;

		private void Start()
		{
			var arg = AppMain.SceneArgument as MenuSceneArgument ?? new MenuSceneArgument(true, false);
			if (arg.NeedsInitialize)
			{
				initializeLayer.InitializeSucceed.First().Subscribe(_ => LoadMain(arg.IsTrailMode)).AddTo(this);
			}
			else
			{
				LoadMain(arg.IsTrailMode);
			}
		}

		private void LoadMain(bool isTrailMode)
		{
			if (!isTrailMode)
			{
				AppMain.LoadScene("Main", new MainSceneArgument()).Subscribe();
				return;
			}
			new FixedViewSpotEntitiesLoadSql(RoadSectionManager.Instance.CurrentSection.Id).Execute()
				.SelectMany(spots => AppMain.LoadScene("Main", new MainSceneArgument() { SpotInfo = spots.First() }))
				.Subscribe();
		}
	}
}
