/*
 * Wires three debug buttons in Awake: one shows or hides the console object, one clears it, and
 * one flips the older DebugManager panel's Visible flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Obtanix.Milero.Debugging
{
	public class DebugConsoleController : MonoBehaviour
	{
		[SerializeField]
		Obtanix.Debugging.DebugConsole console;
		[SerializeField]
		Button visibleButton;
		[SerializeField]
		Button clearButton;
		[SerializeField]
		Button oldDebugButton;
		[SerializeField]
		DebugManager oldDebug;

		void Awake()
		{
			visibleButton.onClick.AddListener(() =>
			{
				console.gameObject.SetActive(!console.gameObject.activeSelf);
			});
			clearButton.onClick.AddListener(() =>
			{
				console.Clear();
			});
			oldDebugButton.onClick.AddListener(() =>
			{
				oldDebug.Visible = !oldDebug.Visible;
			});
		}
	}
}
