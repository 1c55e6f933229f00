/*
 * Dialog that shows a sprite copied from a given Image. Its close button runs the inherited Close,
 * which destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Obtanix.Milero.UI
{
	/// <summary>
	/// 画像を大きく見せるダイアログです。閉じるボタンで閉じます。
	/// </summary>
	public class ImagePreviewDialog : Dialog
	{
		[SerializeField]
		Image image;

		[SerializeField]
		Button closeButton;

		protected override void Awake()
		{
			base.Awake();
			closeButton.onClick.AddListener(Close);
		}

		public void Initialize(Image source)
		{
			image.sprite = source.sprite;
		}
	}
}
