/*
 * Runs the debug overlay. Awake hides the panel, restores and persists a cache-clearing toggle in
 * PlayerPrefs, and ties a second toggle to DebugTransferController's visibility. Update writes the
 * GPS position and frame rates to text fields each frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Obtanix.Milero.Debugging
{
	public class DebugManager : SingletonBehaviour<DebugManager>
	{
		[SerializeField]
		Transform DebugGUIs;
		[SerializeField]
		Text FpsText;
		[SerializeField]
		Text LatitideText;
		[SerializeField]
		Text LongitudeText;
		[SerializeField]
		Toggle moveWithButtonToggle;
		[SerializeField]
		Toggle clearCacheToggle;
		[SerializeField]
		DebugTransferController debugTransferController;

		protected override void Awake()
		{
			base.Awake();
			Visible = false;

			// Stored as 1 or 0 under __cleanCache and saved on every change, so the choice
			// survives restarts; a missing key reads as off.
			clearCacheToggle.isOn = PlayerPrefs.GetInt("__cleanCache", 0) == 1;
			clearCacheToggle.onValueChanged.AddListener(isOn =>
			{
				PlayerPrefs.SetInt("__cleanCache", isOn ? 1 : 0);
                PlayerPrefs.Save();
            });

			// Setting Visible on the transfer controller also swaps the GPS manager, so this line
			// decides the starting GPS source.
			debugTransferController.Visible = moveWithButtonToggle.isOn;
			moveWithButtonToggle.onValueChanged.AddListener(isOn =>
			{
				debugTransferController.Visible = isOn;
			});
		}

		public bool Visible
		{
			get
			{
				return DebugGUIs.gameObject.activeSelf;
			}
			set
			{
				if (value)
				{
					DebugGUIs.gameObject.SetActive(true);
				}
				else
				{
					DebugGUIs.gameObject.SetActive(false);
				}
			}
		}

		void Update()
		{
			Location location = GPS.CurrentLocation;
			// F6 keeps six decimals; for example, latitude 35.5 shows as LAT:35.500000.
			LatitideText.text = "LAT:" + location.Latitude.ToString("F6");
			LongitudeText.text = "LON:" + location.Longitude.ToString("F6");

			string fpsText = string.Format("FPS : {0}", AppMain.Instance.CurrentFps);
			fpsText += string.Format("\nAverageFPS : {0}", AppMain.Instance.AverageFps);

			FpsText.text = fpsText;
		}
	}
}
