using System;
using UniRx;

namespace Obtanix.AssetBundles {
	public static class ObservableProgressExtensions {
		/// <summary>
		/// Passes only the values that are completed.
		/// </summary>
		public static IObservable<T> WhenCompleted<T>(this IObservable<T> source) where T : ICompletable {
			return source.Where(x => x.IsCompleted);
		}

		/// <summary>
		/// Calls the action with every value, the completed one included, and passes them on.
		/// </summary>
		public static IObservable<T> DoOnProgress<T>(this IObservable<T> source, Action<T> onProgress) where T : IProgressable {
			return source.Do(onProgress);
		}
	}
}
