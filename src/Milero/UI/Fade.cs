/*
 * Each Create instantiates a new Fader under this singleton, keeps its local layout and activates
 * it. The caller owns the returned fader.
 */
using UnityEngine;

namespace Obtanix.Milero.UI
{
	/// <summary>
	/// 画面を覆うFaderを作ります。Faderはこのオブジェクトの下に置きます。
	/// </summary>
	public class Fade : SingletonBehaviour<Fade>
	{
		[SerializeField]
		Fader prefab;

		public Fader Create()
		{
			var fader = Instantiate(prefab);
			fader.transform.SetParent(transform, false);
			fader.gameObject.SetActive(true);
			return fader;
		}
	}
}
