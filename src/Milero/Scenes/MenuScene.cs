/*
 * Shows the menu screen. When the scene argument asks for it, the initialize layer runs first, and
 * the menu takes its place after the first success. The walk button opens Main directly. The trail
 * button first queries the fixed-view spots of the current road section, then opens Main with the
 * first spot as SpotInfo.
 */
using System.Linq;
using Obtanix.Milero.Scenes.Menu;
using Obtanix.Milero.SQLs;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Obtanix.Milero.Scenes
{
	/// <summary>
	/// メニュー画面。初期化が要るときはInitializeLayerで済ませてからメニューを出し、
	/// 歩行モードか、今の区間の固定視点での散策モードでメイン画面を開きます。
	/// </summary>
	public class MenuScene : MonoBehaviour
	{
		[SerializeField]
		private InitializeLayer initializeLayer;
		[SerializeField]
		private GameObject menu;
		[SerializeField]
		private Button walkButton;
		[SerializeField]
		private Button trailButton;

		private void Start()
		{
			// With no MenuSceneArgument passed, initialization is treated as needed.
			var arg = AppMain.SceneArgument as MenuSceneArgument ?? new MenuSceneArgument(true, false);
			walkButton.onClick.AddListener(() => LoadMain(false));
			trailButton.onClick.AddListener(() => LoadMain(true));
			initializeLayer.gameObject.SetActive(arg.NeedsInitialize);
			menu.SetActive(!arg.NeedsInitialize);
			initializeLayer.InitializeSucceed.First().Subscribe(_ =>
			{
				initializeLayer.gameObject.SetActive(false);
				menu.SetActive(true);
			}).AddTo(this);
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
