/*
 * Wraps a Unity AssetBundleRequest in an observable. Both public loads start a coroutine through
 * Wait, which emits a new Response snapshot each frame until the request is done, then emits one
 * more and completes. The pack given to the constructor is shared by every load and is not
 * unloaded here.
 */
using System;
using System.Collections;
using System.Threading;
using UniRx;
using UnityEngine;

namespace Obtanix.AssetBundles {
	/// <summary>
	/// Loads assets out of one pack; each load emits a response every frame while it runs, then the
	/// completed one. A name the pack lacks completes with a null Asset and no AllAssets.
	/// </summary>
	public class AssetBundleAssetLoader {
		/// <summary>
		/// A snapshot of one request. IsCompleted is fixed when the snapshot is built, while
		/// Progress, Asset and AllAssets read the live request.
		/// </summary>
		private class Response : IAssetBundleAssetLoadResponse {
			private readonly AssetBundleRequest request;

			public Response(string name, AssetBundleRequest request) {
				Name = name;
				this.request = request;
				// Fixed at construction, so only the response built after the loop reports
				// completed, and the earlier ones stay incomplete even if read later.
				IsCompleted = request.isDone;
			}

			public string Name { get; private set; }
			public bool IsCompleted { get; private set; }
			public float Progress { get { return IsCompleted ? 1f : request.progress; } }
			public UnityEngine.Object Asset { get { return request.asset; } }
			public UnityEngine.Object[] AllAssets { get { return request.allAssets; } }
		}

		private readonly AssetBundle assetBundle;

		public AssetBundleAssetLoader(AssetBundle assetBundle) {
			if (assetBundle == null) {
				throw new ArgumentNullException("assetBundle");
			}
			this.assetBundle = assetBundle;
		}

		public IObservable<IAssetBundleAssetLoadResponse> LoadAssetAsync(string name) {
			return Observable.FromCoroutine<IAssetBundleAssetLoadResponse>((observer, token) =>
				Wait(name, () => assetBundle.LoadAssetAsync(name), observer, token));
		}

		public IObservable<IAssetBundleAssetLoadResponse> LoadAllAssetAsync() {
			return Observable.FromCoroutine<IAssetBundleAssetLoadResponse>((observer, token) =>
				Wait(null, () => assetBundle.LoadAllAssetsAsync(), observer, token));
		}

		/// <summary>
		/// name is null for LoadAllAssetAsync. The request is started inside the coroutine, so
		/// nothing loads until someone subscribes. Cancellation is checked only after each frame's
		/// yield, so a disposed subscription stops emitting without this code aborting the started
		/// request.
		/// </summary>
		private IEnumerator Wait(string name, Func<AssetBundleRequest> start, IObserver<IAssetBundleAssetLoadResponse> observer, CancellationToken token) {
			var request = start();
			while (!request.isDone) {
				observer.OnNext(new Response(name, request));
				yield return null;
				if (token.IsCancellationRequested) yield break;
			}
			// Reached even when the request was already done at the first check, so every
			// subscriber gets at least this completed response.
			observer.OnNext(new Response(name, request));
			observer.OnCompleted();
		}
	}
}
