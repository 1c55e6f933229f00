/*
 * Stores a bool setting as a PlayerPrefs int and saves at once on every Set.
 */
using UnityEngine;

namespace Obtanix.Milero.SettingItems
{
	/// <summary>
	/// 1か0のintとして保存する
	/// </summary>
	public class PlayerPrefsBoolValueHandler : ISettingValueHandler<bool>
	{
		public void Set(string key, bool value)
		{
			PlayerPrefs.SetInt(key, value ? 1 : 0);
			PlayerPrefs.Save();
		}

		public bool Get(string key, bool defaultValue)
		{
			// Any stored value other than 1 reads as false.
			return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
		}
	}
}
