/*
 * Fetches a component that setup must have provided, and turns a missing one into an exception
 * naming the object and the type.
 */
using System;
using UnityEngine;

namespace Obtanix {
	public static class ComponentExtensions {
		/// <summary>
		/// 必ずあるはずのコンポーネントを取る。なければ例外
		/// </summary>
		public static T GetComponentRequired<T>(this Component component) where T : Component {
			var result = component.GetComponent<T>();
			if (result == null) throw new InvalidOperationException(string.Format("{0}に{1}がありません。", component.name, typeof(T).Name));
			return result;
		}
	}
}
