/*
 * Gives each component type one static instance, registered in Awake or found in the scene.
 */
using UnityEngine;

namespace Obtanix {
	/// <summary>
	/// シーンにひとつだけ置くコンポーネント
	/// Awakeで登録したもの、なければ生きているものから探したものを返す(作りはしない)
	/// </summary>
	public class SingletonBehaviour<T> : MonoBehaviour {
		private static SingletonBehaviour<T> current;

		private static SingletonBehaviour<T> Current {
			get {
				// A destroyed component compares equal to null, so the cache is filled again by a
				// new search.
				if (current == null) current = FindObjectOfType(typeof(T)) as SingletonBehaviour<T>;
				return current;
			}
		}

		public static T Instance {
			get {
				var c = Current;
				return c == null ? default(T) : (T)(object)c;
			}
		}

		public static bool ExistInstance {
			get { return Current != null; }
		}

		protected virtual void Awake() {
			current = this;
		}
	}
}
