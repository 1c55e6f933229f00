using System;
using System.Collections.Generic;

namespace Obtanix {
	/// <summary>
	/// 辞書から値を返すローダー。ないキーはKeyNotFoundExceptionをOnErrorで流す
	/// </summary>
	public class DictionarySourceLoader<TKey, TValue> : ILoader<TKey, TValue> {
		private readonly IDictionary<TKey, TValue> source;

		public DictionarySourceLoader(IDictionary<TKey, TValue> source) {
			this.source = source;
		}

		public IObservable<TValue> Load(TKey key) {
			return RxUtility.Create(() => UniRx.Observable.Return(source[key]));
		}
	}
}
