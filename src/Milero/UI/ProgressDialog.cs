/*
 * Dialog whose Message property reads and writes the text of its label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Obtanix.Milero.UI
{
	/// <summary>
	/// 処理の終わりを待つ間に出すダイアログです。
	/// </summary>
	public class ProgressDialog : Dialog
	{
		[SerializeField]
		Text messageText;

		public string Message
		{
			get { return messageText.text; }
			set { messageText.text = value; }
		}
	}
}
