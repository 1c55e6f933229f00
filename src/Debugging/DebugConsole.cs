/*
 * Mirrors Unity's log into a UI Text. It keeps at most maxLines recent messages and rebuilds the
 * whole text on every message and on Clear.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Obtanix.Debugging {
	/// <summary>
	/// ログのメッセージを新しいものから下に並べて見せる
	/// </summary>
	public class DebugConsole : MonoBehaviour {
		[SerializeField]
		Text text;

		[SerializeField]
		int maxLines = 50;

		readonly Queue<string> lines = new Queue<string>();

		void Awake() {
			// Subscribed here and removed in OnDestroy, so a destroyed console stops receiving
			// messages.
			Application.logMessageReceived += OnLogMessageReceived;
		}

		void OnDestroy() {
			Application.logMessageReceived -= OnLogMessageReceived;
		}

		void OnLogMessageReceived(string condition, string stackTrace, LogType type) {
			// Plain logs show as is, and other types get a prefix, e.g. "[Warning] msg". The
			// oldest lines are then dropped until at most maxLines remain.
			lines.Enqueue(type == LogType.Log ? condition : string.Format("[{0}] {1}", type, condition));
			while (lines.Count > maxLines) lines.Dequeue();
			Refresh();
		}

		public void Clear() {
			lines.Clear();
			Refresh();
		}

		void Refresh() {
			text.text = string.Join("\n", lines.ToArray());
		}
	}
}
