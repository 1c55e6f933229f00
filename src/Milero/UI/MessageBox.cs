/*
 * Dialog that shows a message and the buttons of its type, then reports which button was pressed
 * through Result. Initialize sets the text, the size and the buttons. A click closes the box and
 * publishes Yes or No.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Obtanix.Milero.UI
{
	/// <summary>
	/// メッセージと種類に合ったボタンを出すダイアログです。
	/// Yes/Okを押すとYes、No/Cancelを押すとNoを結果に流して閉じます。
	/// </summary>
	public class MessageBox : Dialog
	{
		[SerializeField]
		Text messageText;

		/// <summary>
		/// MessageBoxButtonTypeの順(Yes, No, Ok, Cancel)
		/// </summary>
		[SerializeField]
		Button[] buttons;

		/// <summary>
		/// MessageBoxSizeの順(Small, Middle, Large)
		/// </summary>
		[SerializeField]
		Vector2[] sizes;

		/// <summary>
		/// An AsyncSubject keeps the final answer, so a subscriber that arrives after the click
		/// still receives it.
		/// </summary>
		readonly AsyncSubject<MessageBoxResult> result = new AsyncSubject<MessageBoxResult>();

		public IObservable<MessageBoxResult> Result
		{
			get { return result; }
		}

		public MessageBoxType Type { get; private set; }

		public void Initialize(MessageBoxType type, string message, Color? color, MessageBoxSize size, int fontSize)
		{
			Type = type;
			messageText.text = message;
			if (color.HasValue) messageText.color = color.Value;
			messageText.fontSize = fontSize;
			((RectTransform)transform).sizeDelta = sizes[(int)size];

			// Any other type, such as Error, shows only the Ok button.
			var shown = type == MessageBoxType.YesNo
				? new[] { MessageBoxButtonType.Yes, MessageBoxButtonType.No }
				: type == MessageBoxType.OkCancel
				? new[] { MessageBoxButtonType.Ok, MessageBoxButtonType.Cancel }
				: new[] { MessageBoxButtonType.Ok };
			// Button i stands for MessageBoxButtonType value i. A button is shown only if its type
			// is in the shown list.
			for (var i = 0; i < buttons.Length; i++)
			{
				var buttonType = (MessageBoxButtonType)i;
				buttons[i].gameObject.SetActive(Array.IndexOf(shown, buttonType) >= 0);
				buttons[i].onClick.AddListener(() => OnButtonClicked(buttonType));
			}
		}

		void OnButtonClicked(MessageBoxButtonType buttonType)
		{
			var answer = buttonType == MessageBoxButtonType.Yes || buttonType == MessageBoxButtonType.Ok
				? MessageBoxResult.Yes
				: MessageBoxResult.No;
			// Close only starts the close animation, so the answer is still published in this same
			// call.
			Close();
			result.OnNext(answer);
			result.OnCompleted();
		}
	}
}
