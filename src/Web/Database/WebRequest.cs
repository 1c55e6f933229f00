/*
 * Turns waiting on a WWW into an observable. A coroutine polls every frame and fails on timeout or
 * on the WWW's error.
 */
using System;
using System.Collections;
using System.Threading;
using UnityEngine;
using UniRx;

namespace Obtanix.Web.Database {
	/// <summary>
	/// WWWの完了を待つリクエスト
	/// </summary>
	public class WebRequest {
		private float timeOutTime = 30f;

		/// <summary>
		/// タイムアウト時間(秒)
		/// </summary>
		public float TimeOutTime {
			get { return timeOutTime; }
			set { timeOutTime = value; }
		}

		/// <summary>
		/// 完了したWWWを流す
		/// エラーかタイムアウトならOnErrorになる
		/// </summary>
		public IObservable<WWW> Request(WWW www) {
			return Observable.FromCoroutine<WWW>((observer, token) => Wait(www, observer, token));
		}

		private IEnumerator Wait(WWW www, IObserver<WWW> observer, CancellationToken token) {
			// Real time is not affected by Time.timeScale. With the default of 30, the request
			// gives up 30 seconds after subscription.
			var limit = Time.realtimeSinceStartup + timeOutTime;
			while (!www.isDone) {
				// On cancellation the coroutine stops without emitting anything.
				if (token.IsCancellationRequested) yield break;
				if (Time.realtimeSinceStartup > limit) {
					observer.OnError(new TimeoutException(string.Format("{0}秒以内に応答がありませんでした。", timeOutTime)));
					yield break;
				}
				yield return null;
			}
			if (!string.IsNullOrEmpty(www.error)) {
				observer.OnError(new Exception(www.error));
				yield break;
			}
			observer.OnNext(www);
			observer.OnCompleted();
		}
	}
}
