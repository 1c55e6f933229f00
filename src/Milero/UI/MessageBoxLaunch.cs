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
			SingletonBehaviour<MessageBoxLauncher>.Instance.Open(MessageBoxType.Error, message, MessageBoxSize.Middle, 28)
				.Subscribe()
				.AddTo(owner);
		}
	}
}
