/*
 * Opens a middle-sized error box with font size 28 through the launcher singleton.
 * TakeUntilDestroy ends the result stream once owner is destroyed, but the box itself stays open.
 */
using System;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero.UI
{
	public static class MessageBoxLaunch
	{
		/// <summary>
		/// エラーのメッセージボックスを出します。ownerが破棄されると結果の購読をやめます。
		/// </summary>
		public static void ShowErrorMessage(Component owner, string message)
		{
			ShowErrorMessageStream(owner, message).Subscribe();
		}

		/// <summary>
		/// エラーのメッセージボックスを出し、その結果を流します。ownerが破棄されると流すのをやめます。
		/// </summary>
		public static IObservable<MessageBoxResult> ShowErrorMessageStream(Component owner, string message)
		{
			return MessageBoxLauncher.Instance.Open(MessageBoxType.Error, message, MessageBoxSize.Middle, 28)
				.TakeUntilDestroy(owner);
		}
	}
}
