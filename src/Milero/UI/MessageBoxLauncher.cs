/*
 * Creates dialogs by cloning prefabs under the prefab's own parent, then activates and opens each
 * one right away. A message box is initialized before it opens, and its Result is returned.
 * Because Result is an AsyncSubject, a late subscriber still gets the answer. A progress dialog is
 * returned to the caller, who must close it.
 */
using System;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero.UI
{
	/// <summary>
	/// メッセージボックスと待機中のダイアログを出します。
	/// 呼んだ時点で開き、結果はあとから購読しても受け取れます。
	/// </summary>
	public class MessageBoxLauncher : SingletonBehaviour<MessageBoxLauncher>
	{
		[SerializeField]
		MessageBox prefab;

		[SerializeField]
		ProgressDialog progressDialogPrefab;

		public IObservable<MessageBoxResult> Open(MessageBoxType type, string message, MessageBoxSize size, int fontSize)
		{
			// A null color leaves the message text color as it is in the prefab.
			return Show(type, message, null, size, fontSize);
		}

		public IObservable<MessageBoxResult> Open(MessageBoxType type, string message, Color color, MessageBoxSize size, int fontSize)
		{
			return Show(type, message, color, size, fontSize);
		}

		IObservable<MessageBoxResult> Show(MessageBoxType type, string message, Color? color, MessageBoxSize size, int fontSize)
		{
			var box = Launch(prefab);
			box.Initialize(type, message, color, size, fontSize);
			box.Open();
			return box.Result;
		}

		public ProgressDialog OpenProgressDialog(string message)
		{
			var dialog = Launch(progressDialogPrefab);
			dialog.Message = message;
			dialog.Open();
			return dialog;
		}

		T Launch<T>(T original) where T : Dialog
		{
			var instance = Instantiate(original);
			instance.transform.SetParent(original.transform.parent, false);
			instance.gameObject.SetActive(true);
			return instance;
		}
	}
}
