/*
 * Event data carrying a single settable Handled flag, which starts false.
 */
using System;

namespace Obtanix {
	/// <summary>
	/// 受け取った側が処理済みにできるイベント引数
	/// </summary>
	public class HandlableEventArgs : EventArgs {
		public bool Handled { get; set; }
	}
}
