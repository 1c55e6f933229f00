/*
 * Instantiates the landscape prefab when the screen is wider than tall, otherwise the portrait
 * one, and returns the instance's component of type T.
 */
using UnityEngine;

namespace Obtanix.Milero
{
	public class OrientatedPrefabSelector : MonoBehaviour
	{
		[SerializeField]
		private GameObject portrait;

		[SerializeField]
		private GameObject landscape;

		public T Instantiate<T>() where T : UnityEngine.Object
		{
			bool isLandscape = (float)Screen.width / Screen.height > 1f;
			return UnityEngine.Object.Instantiate(isLandscape ? landscape : portrait).GetComponent<T>();
		}
	}
}
