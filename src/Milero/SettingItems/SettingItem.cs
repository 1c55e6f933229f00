/*
 * Binds one key and one default to a value handler. Get passes the default to the handler on every
 * call, so this class caches no value and each read goes back to storage.
 */
namespace Obtanix.Milero.SettingItems
{
	/// <summary>
	/// キーと既定値を持つ設定項目。値の保存はハンドラーに任せる
	/// </summary>
	public class SettingItem<TValue>
	{
		readonly string key;
		readonly TValue defaultValue;
		readonly ISettingValueHandler<TValue> handler;

		public SettingItem(string key, TValue defaultValue, ISettingValueHandler<TValue> handler)
		{
			this.key = key;
			this.defaultValue = defaultValue;
			this.handler = handler;
		}

		public TValue Get()
		{
			return handler.Get(key, defaultValue);
		}

		public void Set(TValue value)
		{
			handler.Set(key, value);
		}
	}
}
