/*
 * Screen cover whose opacity is its CanvasGroup alpha, which is either set directly or tweened
 * with DOTween.
 */
using System;
using DG.Tweening;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero.UI
{
	/// <summary>
	/// 画面を覆う幕です。CanvasGroupのalphaで濃さを変えます。
	/// </summary>
	[RequireComponent(typeof(CanvasGroup))]
	public class Fader : MonoBehaviour
	{
		CanvasGroup CanvasGroup
		{
			get { return GetComponent<CanvasGroup>(); }
		}

		public Fader SetAlpha(float alpha)
		{
			CanvasGroup.alpha = alpha;
			return this;
		}

		/// <summary>
		/// 入るときは1へ、出るときは0へ、durationの秒数で変えます。終わると自身を流して完了します。
		/// </summary>
		public IObservable<Fader> StartFade(bool isEnter, float duration)
		{
			// The tween starts only on subscription. Disposing the subscription kills the tween,
			// and the stream then never emits or completes.
			return Observable.Create<Fader>(observer =>
			{
				var tween = CanvasGroup.DOFade(isEnter ? 1f : 0f, duration).OnComplete(() =>
				{
					observer.OnNext(this);
					observer.OnCompleted();
				});
				return Disposable.Create(() => tween.Kill());
			});
		}
	}
}
