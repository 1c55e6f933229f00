/*
 * Holds the architecture asset pool for the scene. StoreArchitectures replaces the pool with one
 * over the given bundle and returns its load stream, and ArchitectureLoader wraps a fresh snapshot
 * of the pool's map in a DictionarySourceLoader.
 */
using System;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero.PrefabPlacement
{
	public class CommonAssetPool : SingletonBehaviour<CommonAssetPool>
	{
		private AssetBundleAssetPool architecturePool;

		[SerializeField]
		private bool useDummy;

		public bool IsArchitectureStored
		{
			get
			{
				return architecturePool != null;
			}
		}

		public UnityEngine.Object MapPrefab { get; set; }

		public ILoader<string, UnityEngine.Object> ArchitectureLoader
		{
			get
			{
				// The pool is null until StoreArchitectures runs, so this getter needs that call
				// first; each get takes a new snapshot.
				return new DictionarySourceLoader<string, UnityEngine.Object>(architecturePool.ToDictionary());
			}
		}

		public IObservable<Unit> StoreArchitectures(AssetBundle assetBundle, Action<float> onProgress)
		{
			if (assetBundle == null)
			{
				throw new ArgumentNullException("assetBundle");
			}
			if (onProgress == null)
			{
				throw new ArgumentNullException("onProgress");
			}
			// The pool is set before the dummy check, so IsArchitectureStored becomes true even
			// when nothing gets loaded.
			architecturePool = new AssetBundleAssetPool(assetBundle);
			if (useDummy)
			{
				// In dummy mode onProgress is never called, and the stream emits one value right
				// away.
				return Observable.Return(Unit.Default);
			}
			return architecturePool.Store(onProgress);
		}
	}
}
