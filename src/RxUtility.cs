/*
 * Each subscription calls factory again, so every subscriber gets its own stream.
 */
using System;
using UniRx;

namespace Obtanix {
	public static class RxUtility {
		/// <summary>
		/// 購読されたときにストリームを作る
		/// 作るときの例外はOnErrorで流れる
		/// </summary>
		public static IObservable<T> Create<T>(Func<IObservable<T>> factory) {
			return Observable.Defer(() => {
				try {
					return factory();
				}
				catch (Exception ex) {
					return Observable.Throw<T>(ex);
				}
			});
		}
	}
}
