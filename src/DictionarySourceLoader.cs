/*
 * Serves values from an in-memory dictionary through the ILoader observable interface.
 */
using System;
using System.Collections.Generic;
using UniRx;

namespace Obtanix {
	/// <summary>
	/// 辞書から値を読むローダー
	/// ない鍵はOnErrorになる
	/// </summary>
	public class DictionarySourceLoader<TKey, TValue> : ILoader<TKey, TValue> {
		private readonly Dictionary<TKey, TValue> source;

		public DictionarySourceLoader(Dictionary<TKey, TValue> source) {
			this.source = source;
		}

		public IObservable<TValue> Load(TKey key) {
			// The lookup runs at subscription, not when Load is called, so an entry added in
			// between is found.
			return RxUtility.Create(() => Observable.Return(source[key]));
		}
	}
}
