/*
 * Cycles an Image through the given sprites forever, switching every changeInterval seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Obtanix.Milero.UI
{
	public class WatingIcon : MonoBehaviour
	{
		[SerializeField]
		Sprite[] sprites = null;

		[SerializeField]
		Image image = null;

		[SerializeField]
		float changeInterval = 0.3f;

		IEnumerator Start()
		{
			var index = 0;
			for(; ; )
			{
				// Wraps after the last sprite; with an empty array nothing is assigned, but the
				// loop keeps waiting.
				if(index >= sprites.Length)
				{
					index = 0;
				}

				if(index < sprites.Length)
				{
					image.sprite = sprites[index];
				}

				index++;

				yield return new WaitForSeconds(changeInterval);
			}
		}
	}
}
