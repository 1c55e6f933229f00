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
			// Values are saved only on OK; closing another way keeps the stored settings.
			okButton.onClick.AddListener(OnOkButtonClicked);
		}

		private void Start()
		{
			UserSettings instance = Singleton<UserSettings>.Instance;
			compassOffsetAngleRow.Value = instance.CompassOffsetAngle.Get();
			screenSleepEnabledToggle.isOn = instance.ScreenSleepEnabled.Get();
		}

		private void OnOkButtonClicked()
		{
			UserSettings instance = Singleton<UserSettings>.Instance;
			// Both view distances are reset to 50 on every OK, whatever they were before.
			instance.View2DDistance.Set(50);
			instance.View3DDistance.Set(50);
			instance.CompassOffsetAngle.Set(compassOffsetAngleRow.Value);
			instance.ScreenSleepEnabled.Set(screenSleepEnabledToggle.isOn);
			Close();
		}
	}
}
