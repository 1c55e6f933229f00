/*
 * Returns this object's gesture component of type T, adding one on first request so later calls
 * share it.
 */
using UnityEngine;

namespace Obtanix.Gestures {
	/// <summary>
	/// ジェスチャーをまとめて持つ。なければこのオブジェクトに付けて返す
	/// </summary>
	public class GestureManager : MonoBehaviour {
		public T GetGesture<T>() where T : Component {
			var gesture = GetComponent<T>();
			return gesture != null ? gesture : gameObject.AddComponent<T>();
		}
	}
}
