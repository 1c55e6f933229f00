/*
 * Base dialog that plays open and close animations from an IDialogAnimator on the same object, or
 * finishes at once when there is none. Opened fires after the open animation completes. Close
 * raises BeforeClose and then destroys the object when the close animation completes.
 */
using System;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero.UI
{
	/// <summary>
	/// ダイアログ。Openで開き、Closeで閉じて破棄します。
	/// 同じオブジェクトにIDialogAnimatorがあれば開閉のアニメーションに使います。
	/// </summary>
	public class Dialog : MonoBehaviour
	{
		/// <summary>
		/// The empty delegates let these events be raised without a null check.
		/// </summary>
		public event Action Opened = delegate { };
		public event Action BeforeClose = delegate { };

		IDialogAnimator animator;

		protected virtual void Awake()
		{
			animator = GetComponent<IDialogAnimator>();
		}

		protected virtual void OnBeforeOpen()
		{
		}

		public void Open()
		{
			OnBeforeOpen();
			(animator == null ? Observable.ReturnUnit() : animator.OpenAnimation())
				.Subscribe(_ => { }, () => Opened());
		}

		public void Close()
		{
			BeforeClose();
			(animator == null ? Observable.ReturnUnit() : animator.CloseAnimation())
				.Subscribe(_ => { }, () => Destroy(gameObject));
		}
	}
}
