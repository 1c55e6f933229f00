/*
 * Draws the GPS marker: each frame the accuracy image is resized to the horizontal accuracy, and
 * every waveInterval seconds a wave restarts, growing from zero and fading over one second.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Obtanix.Milero.Scenes.Main.UI
{
	public class GpsLocationIcon : MonoBehaviour
	{
		[SerializeField]
		private CanvasGroup wave;

		[SerializeField]
		private Image horizontalAccuracyImage;

		[SerializeField]
		private float waveInterval = 1f;

		private float timer;

		private void Update()
		{
			UpdateHorizontalAccuracy();
			timer += Time.deltaTime;
			// A timer at or past the interval starts a new wave.
			if (timer >= waveInterval)
			{
				timer = 0f;
				wave.alpha = 1f;
				wave.DOFade(0f, 1f);
				wave.transform.localScale = Vector3.zero;
				wave.transform.DOScale(Vector3.one, 1f);
			}
		}

		/// <summary>
		/// Maps the world origin and a point horizontalAccuracy units along x into canvas space,
		/// and their distance is the radius; an accuracy that lands 40 canvas units away gives an
		/// 80 by 80 image.
		/// </summary>
		private void UpdateHorizontalAccuracy()
		{
			float horizontalAccuracy = GPS.HorizontalAccuracy;
			Canvas canvas = GetComponentInParent<Canvas>();
			Vector3 originPoint = canvas.transform.InverseTransformPoint(MapView.Instance.MapController.WorldToUIPosition(Vector3.zero));
			Vector3 accuracyPoint = canvas.transform.InverseTransformPoint(MapView.Instance.MapController.WorldToUIPosition(new Vector3(horizontalAccuracy, 0f, 0f)));
			float radius = Vector3.Distance(originPoint, accuracyPoint);
			horizontalAccuracyImage.rectTransform.SetSize(new Vector2(radius * 2f, radius * 2f));
		}
	}
}
