/*
 * Dialog that hosts an OnlineMaps view: it centres the map on a location and drops a marker there,
 * exposes the map zoom, and at Start makes the map a square that fits inside the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

using Obtanix.Milero.UI;

namespace Obtanix.Milero.Scenes.Main
{
	public class MapControlDialog : Dialog
	{
		[SerializeField]
		private OnlineMaps onlineMaps;

		public void SetLocationWithMarker(Location location)
		{
			onlineMaps.SetPosition(location.Longitude, location.Latitude);
			// The marker position uses the same longitude-then-latitude order as SetPosition; the
			// doubles are narrowed to float.
			onlineMaps.AddMarker(new Vector2((float)location.Longitude, (float)location.Latitude), null, string.Empty);
		}

		public int Zoom
		{
			get { return onlineMaps.zoom; }
			set { onlineMaps.zoom = value; }
		}

		private void Start()
		{
			var dialogRect = GetComponent<RectTransform>().rect;
			var mapRect = onlineMaps.GetComponent<RectTransform>();

			// The side is the dialog's shorter edge; for example, an 800x600 dialog gives a
			// 600x600 map.
			var size = dialogRect.width > dialogRect.height ? dialogRect.height : dialogRect.width;

			mapRect.sizeDelta = new Vector2(size, size);
		}
	}
}
