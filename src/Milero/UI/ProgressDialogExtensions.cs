/*
 * The progress dialog opens when the stream is subscribed, not when it is built. It closes when
 * the stream completes, errors or is disposed.
 */
using System;
using UniRx;

namespace Obtanix.Milero.UI
{
	public static class ProgressDialogExtensions
	{
		/// <summary>
		/// ストリームが終わるまで待機中のダイアログを出します。
		/// </summary>
		public static IObservable<T> WithProgressDialog<T>(this IObservable<T> source, string message)
		{
			return Observable.Defer(() =>
			{
				var dialog = MessageBoxLauncher.Instance.OpenProgressDialog(message);
				return source.Finally(() => dialog.Close());
			});
		}
	}
}
