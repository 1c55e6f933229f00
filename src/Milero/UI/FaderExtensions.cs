/*
 * Destroys the emitted Fader when the stream completes or errors. Defer gives each subscription
 * its own captured fader.
 */
using System;
using UniRx;

namespace Obtanix.Milero.UI
{
	public static class FaderExtensions
	{
		/// <summary>
		/// ストリームが終わったら(エラーでも)流れてきたFaderを破棄します。
		/// </summary>
		public static IObservable<Fader> DestroyOnTerminate(this IObservable<Fader> source)
		{
			return Observable.Defer(() =>
			{
				Fader fader = null;
				return source
					.Do(x => fader = x)
					.DoOnTerminate(() =>
					{
						// If the stream ends before emitting a fader, nothing is destroyed.
						if (fader != null) UnityEngine.Object.Destroy(fader.gameObject);
					});
			});
		}
	}
}
