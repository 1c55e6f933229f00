/*
 * Runs one asynchronous action per placement entry, in order, and chains them into a single
 * observable; a subclass supplies the action through OnHandle. Execute waits a chosen interval
 * between consecutive entries, while ExecuteImmediate runs them back to back. With entries
 * present, both emit a single Unit once the last action has finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero.PrefabPlacement {
	public abstract class MutableIntervalDispatcherBase {
		/// <summary>非同期処理を追加する処理</summary>
		protected abstract IObservable<Unit> OnHandle(IPlacementObjectEntryInfo info);

		/// <summary>互換性有りObservableを任意間隔で作る</summary>
		/// <param name="infos">配置情報</param>
		/// <param name="intervalSelector">秒を返す</param>
		/// <returns></returns>
		public IObservable<Unit> Execute(IEnumerable<IPlacementObjectEntryInfo> infos, Func<float> intervalSelector) {
			// Empty の Delay のみを作ることで、引数で与えられる Observable の実行直後から
			// IObservable を渡した段階でインターバルの計算が始まっているようにできる

			if (infos.Count() == 0) {
				// With no entries, a delayed Empty becomes the whole result, so the caller still
				// waits one interval. Delay on Empty forwards only completion, so this path emits
				// no Unit, unlike the other paths.
				return Observable.Empty<Unit>().Delay(TimeSpan.FromSeconds(intervalSelector()));
			}

			// Defer keeps OnHandle from running until subscription. Aggregate nests the actions so
			// entry n+1 is subscribed from SelectMany on each value of entry n. The first entry
			// therefore starts at once. With three entries and intervals 0.5 and 0.2, the second
			// starts 0.5 s after the first emits and the third 0.2 s after the second.
			return
				infos
					.Select(info => Observable.Defer(() => OnHandle(info)))
					.Aggregate((res, set) =>
						res.SelectMany(_ => {
							// intervalSelector is called again at every step, when the previous
							// entry emits, so each gap can differ.
							var interval = intervalSelector();
							// 0以下は Delay 書けないので、即座に
							if (interval <= 0f) return set;

							return set.DelaySubscription(TimeSpan.FromSeconds(interval));
						}))
					.LastOrDefault();
		}

		/// <summary>互換性有りObservableを間隔なしで作る</summary>
		/// <param name="infos">配置情報</param>
		/// <returns></returns>
		public IObservable<Unit> ExecuteImmediate(IEnumerable<IPlacementObjectEntryInfo> infos) {
			// Concat subscribes each action only after the previous one completes, with no wait
			// between them; with no entries, LastOrDefault still emits a default Unit.
			return
				Observable
					.Concat(infos.Select(info => OnHandle(info)))
					.LastOrDefault();
		}
	}
}
