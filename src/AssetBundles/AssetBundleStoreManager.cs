using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UniRx;
using UnityEngine;

namespace Obtanix.AssetBundles {
	/// <summary>
	/// Keeps, per download path, the bundle names and hashes of its manifest and the packs loaded
	/// from it; a pack is downloaded once and handed back until its path is unloaded.
	/// </summary>
	public class AssetBundleStoreManager : Singleton<AssetBundleStoreManager> {
		private class Entry {
			public Dictionary<string, Hash128> Hashes;
			public readonly Dictionary<string, AssetBundle> Bundles = new Dictionary<string, AssetBundle>();
		}

		private class Response : IAssetBundleLoadResponse {
			public Response(string name, AssetBundle assetBundle, float progress) {
				Name = name;
				AssetBundle = assetBundle;
				Progress = progress;
			}

			public string Name { get; private set; }
			public AssetBundle AssetBundle { get; private set; }
			public float Progress { get; private set; }
			public bool IsCompleted { get { return AssetBundle != null; } }
		}

		private readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();

		/// <summary>
		/// Loads the manifest pack path + manifestName; a path already registered emits at once.
		/// </summary>
		public IObservable<Unit> RegisterEntry(string path, string manifestName) {
			return RxUtility.Create(() => {
				if (entries.ContainsKey(path)) {
					return Observable.Return(Unit.Default);
				}
				return Observable.FromCoroutine<IAssetBundleLoadResponse>((observer, token) =>
						Download(new WWW(path + manifestName), manifestName, null, observer, token))
					.WhenCompleted()
					.Select(x => {
						var manifest = x.AssetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
						x.AssetBundle.Unload(false);
						if (manifest == null) {
							throw new AssetBundleException(string.Format("{0}{1} is not a manifest.", path, manifestName));
						}
						if (!entries.ContainsKey(path)) {
							var hashes = manifest.GetAllAssetBundles().ToDictionary(name => name, name => manifest.GetAssetBundleHash(name));
							entries.Add(path, new Entry() { Hashes = hashes });
						}
						return Unit.Default;
					});
			});
		}

		/// <summary>
		/// Emits a response per frame while the pack downloads, then the completed one.
		/// </summary>
		public IObservable<IAssetBundleLoadResponse> Load(string path, string bundleName, IProgress<float> progress) {
			return RxUtility.Create(() => {
				Entry entry;
				if (!entries.TryGetValue(path, out entry)) {
					throw new AssetBundleException(string.Format("{0} is not registered.", path));
				}
				if (!entry.Hashes.ContainsKey(bundleName)) {
					throw new AssetBundleNotFoundException(string.Format("{0} is not in the manifest of {1}.", bundleName, path));
				}
				AssetBundle loaded;
				if (entry.Bundles.TryGetValue(bundleName, out loaded)) {
					if (progress != null) progress.Report(1f);
					return Observable.Return<IAssetBundleLoadResponse>(new Response(bundleName, loaded, 1f));
				}
				return Observable.FromCoroutine<IAssetBundleLoadResponse>((observer, token) =>
						Download(WWW.LoadFromCacheOrDownload(path + bundleName, entry.Hashes[bundleName]), bundleName, progress, observer, token))
					.Select(x => {
						if (!x.IsCompleted) {
							return x;
						}
						// A load of the same pack that finished first wins.
						if (!entry.Bundles.TryGetValue(bundleName, out loaded)) {
							entry.Bundles.Add(bundleName, loaded = x.AssetBundle);
						} else {
							x.AssetBundle.Unload(false);
						}
						return new Response(bundleName, loaded, 1f);
					});
			});
		}

		/// <summary>
		/// Unloads the packs of the path (keeping their loaded assets) and forgets its manifest.
		/// </summary>
		public void UnloadAll(string path) {
			Entry entry;
			if (!entries.TryGetValue(path, out entry)) {
				return;
			}
			foreach (var bundle in entry.Bundles.Values) {
				bundle.Unload(false);
			}
			entries.Remove(path);
		}

		private IEnumerator Download(WWW www, string name, IProgress<float> progress, IObserver<IAssetBundleLoadResponse> observer, CancellationToken token) {
			using (www) {
				while (!www.isDone) {
					if (progress != null) progress.Report(www.progress);
					observer.OnNext(new Response(name, null, www.progress));
					yield return null;
					if (token.IsCancellationRequested) yield break;
				}
				if (!string.IsNullOrEmpty(www.error)) {
					observer.OnError(new AssetBundleException(string.Format("{0}: {1}", www.url, www.error)));
					yield break;
				}
				var bundle = www.assetBundle;
				if (bundle == null) {
					observer.OnError(new AssetBundleException(string.Format("{0} is not an asset bundle.", www.url)));
					yield break;
				}
				if (progress != null) progress.Report(1f);
				observer.OnNext(new Response(name, bundle, 1f));
				observer.OnCompleted();
			}
		}
	}
}
