/*
 * A singleton that outlives scene loads when it is a root object. It clones a dialog prefab under
 * the prefab's own parent, activates and opens the clone, and returns it so callers can watch
 * Closed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Obtanix.UI {
	public class WebDialogLauncher : SingletonBehaviour<WebDialogLauncher> {
		[SerializeField] private WebDialog prefab;

		//--------------------
		//
		//  Unity msg
		//
		//--------------------
		protected override void Awake() {
			base.Awake();
			// Unity keeps only root objects across loads, so a nested launcher stays tied to its
			// scene.
			if (transform.parent == null) {
				DontDestroyOnLoad(gameObject);
			}
		}

		//--------------------
		//
		//  Public
		//
		//--------------------
		public WebDialog Launch(string url) {
			var instance = Instantiate(prefab);
			instance.transform.SetParent(prefab.transform.parent, false);
			instance.gameObject.SetActive(true);
			instance.Open(url);
			return instance;
		}
	}
}
