/*
 * Fades a CanvasGroup in or out with a DOTween tween wrapped in an observable, and switches the
 * game object active around the fade so that a hidden group ends up inactive.
 */
using System;
using DG.Tweening;
using UniRx;
using UnityEngine;

namespace Obtanix {
	public static class CanvasGroupExtensions {
		/// <summary>
		/// 表示するときは有効にしてからalphaを1へ、隠すときはalphaを0にしてから無効にする
		/// 終わるとUnitを流す。途中で購読をやめるとフェードも止まる
		/// </summary>
		public static IObservable<Unit> SetActiveWithFade(this CanvasGroup canvasGroup, bool active, float duration) {
			return Observable.Create<Unit>(observer => {
				if (active) canvasGroup.gameObject.SetActive(true);
				var tween = canvasGroup.DOFade(active ? 1f : 0f, duration).OnComplete(() => {
					if (!active) canvasGroup.gameObject.SetActive(false);
					observer.OnNext(Unit.Default);
					observer.OnCompleted();
				});
				// Disposing kills the tween before OnComplete runs, so a hide that is cut short
				// leaves the object active and emits nothing.
				return Disposable.Create(() => tween.Kill());
			});
		}
	}
}
