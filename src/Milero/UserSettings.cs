/*
 * Holds the user's settings as SettingItems backed by PlayerPrefs, created once through the
 * Singleton base. Each Get reads PlayerPrefs again, so a value just set is seen at once.
 */
using Obtanix.Milero.SettingItems;

namespace Obtanix.Milero
{
	/// <summary>
	/// 利用者の設定。PlayerPrefsに保存するので次の起動でも残る
	/// </summary>
	public class UserSettings : Singleton<UserSettings>
	{
		public UserSettings()
		{
			var ints = new PlayerPrefsIntValueHandler();
			var bools = new PlayerPrefsBoolValueHandler();
			CompassOffsetAngle = new SettingItem<int>("CompassOffsetAngle", 0, ints);
			ScreenSleepEnabled = new SettingItem<bool>("ScreenSleepEnabled", false, bools);
			// DefaultGpsLocationDistanceSelector uses these two distances. The 3D area ends at
			// View3DDistance, and the 2D area extends View2DDistance beyond it. With both defaults
			// at 50, the boundaries are 50 and 100.
			View2DDistance = new SettingItem<int>("View2DDistance", 50, ints);
			View3DDistance = new SettingItem<int>("View3DDistance", 50, ints);
			ActivateSpot = new SettingItem<bool>("ActivateSpot", true, bools);
		}

		/// <summary>
		/// コンパスの向きに足す角度(度)
		/// </summary>
		public SettingItem<int> CompassOffsetAngle { get; private set; }

		/// <summary>
		/// 画面のスリープを許すか。許さなければ画面を点けたままにする
		/// </summary>
		public SettingItem<bool> ScreenSleepEnabled { get; private set; }

		public SettingItem<int> View2DDistance { get; private set; }

		public SettingItem<int> View3DDistance { get; private set; }

		/// <summary>
		/// スポットのアイコンを出すか
		/// </summary>
		public SettingItem<bool> ActivateSpot { get; private set; }
	}
}
