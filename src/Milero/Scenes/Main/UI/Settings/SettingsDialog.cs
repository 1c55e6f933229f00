/*
 * Lets the user edit the compass offset angle and whether screen sleep is enabled; Start loads
 * both from UserSettings, and OK writes them back and closes the dialog.
 */
using Obtanix.Milero.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Obtanix.Milero.Scenes.Main.UI.Settings
{
	public class SettingsDialog : Dialog
	{
		[SerializeField]
		private SliderSettingsRow compassOffsetAngleRow;

		[SerializeField]
		private Toggle screenSleepEnabledToggle;

		[SerializeField]
		private Button okButton;

		protected override void Awake()
		{
			base.Awake();
			okButton.onClick.AddListener(OnOkButtonClicked);
		}

		private void Start()
		{
			UserSettings settings = UserSettings.Instance;
			compassOffsetAngleRow.Value = settings.CompassOffsetAngle.Get();
			screenSleepEnabledToggle.isOn = settings.ScreenSleepEnabled.Get();
		}

		private void OnOkButtonClicked()
		{
			UserSettings settings = UserSettings.Instance;
			// Both view distances are set to 50 on every OK, whatever they held before.
			settings.View2DDistance.Set(50);
			settings.View3DDistance.Set(50);
			settings.CompassOffsetAngle.Set(compassOffsetAngleRow.Value);
			settings.ScreenSleepEnabled.Set(screenSleepEnabledToggle.isOn);
			Close();
		}
	}
}
