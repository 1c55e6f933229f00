/*
 * Loads every asset of an AssetBundle asynchronously, one coroutine per asset name, marks each
 * loaded GameObject hierarchy static and keeps it in a name-keyed map. Store must finish before
 * the indexer or ToDictionary can find anything, and progress is reported as the fraction of
 * finished loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero.PrefabPlacement
{
	public class AssetBundleAssetPool
	{
		private readonly AssetBundle bundle;

		private readonly Dictionary<string, UnityEngine.Object> map = new Dictionary<string, UnityEngine.Object>();

		public UnityEngine.Object this[string key]
		{
			get
			{
				return map[key];
			}
		}

		public AssetBundleAssetPool(AssetBundle bundle)
		{
			if (bundle == null)
			{
				throw new ArgumentNullException("bundle");
			}
			this.bundle = bundle;
		}

		public IObservable<Unit> Store(Action<float> onProgress)
		{
			return Observable.Create<Unit>(delegate(IObserver<Unit> observer)
			{
				string[] names = bundle.GetAllAssetNames();
				onProgress(0f);
				// The counter is shared by all the per-asset completion callbacks; with 4 names,
				// progress goes 0, 0.25, 0.5, 0.75, 1.
				float completedCount = 0f;
				// Merge runs all loads at once, and LastOrDefault emits a single value only after
				// every load has completed, or the default at once when the bundle has no names.
				return names.Select((string x) => Observable.FromCoroutine(() => StoreCore(x))).Select(delegate(IObservable<Unit> x)
				{
					return x.DoOnCompleted(delegate
					{
						completedCount += 1f;
						onProgress(completedCount / names.Count());
					});
				}).Merge().LastOrDefault()
					.Subscribe(observer);
			});
		}

		private IEnumerator StoreCore(string name)
		{
			AssetBundleRequest req = bundle.LoadAssetAsync<UnityEngine.Object>(name);
			yield return req;
			GameObject asset = req.asset as GameObject;
			// Passing true includes inactive children, and the root is included too, so the whole
			// hierarchy is flagged static.
			foreach (Transform transform in asset.transform.GetComponentsInChildren<Transform>(true))
			{
				transform.gameObject.isStatic = true;
			}
			// The key is the asset's own name, not its bundle path, and Add throws on a duplicate
			// name.
			map.Add(asset.name, asset);
		}

		public Dictionary<string, UnityEngine.Object> ToDictionary()
		{
			// A new dictionary is built, so callers can't alter the pool's map through it.
			return map.ToDictionary((KeyValuePair<string, UnityEngine.Object> kv) => kv.Key, (KeyValuePair<string, UnityEngine.Object> kv) => kv.Value);
		}
	}
}
