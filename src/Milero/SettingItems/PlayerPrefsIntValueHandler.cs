/*
 * Keeps int settings in PlayerPrefs and saves on every Set. Get falls back to the default when the
 * key is absent.
 */
using UnityEngine;

namespace Obtanix.Milero.SettingItems
{
	public class PlayerPrefsIntValueHandler : ISettingValueHandler<int>
	{
		public void Set(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
			PlayerPrefs.Save();
		}

		public int Get(string key, int defaultValue)
		{
			return PlayerPrefs.GetInt(key, defaultValue);
		}
	}
}
