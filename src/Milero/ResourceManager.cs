/*
 * Singleton that loads asset-bundle resources through three handlers: road sections per section
 * id, common area resources and spot pictures. Each Load is wrapped in Observable.Create, so
 * nothing runs until subscription. A load first registers the bundle path and manifest name with
 * AssetBundleStoreManager, then runs the matching loader. An AssetBundleException is logged and
 * rethrown as a ResourceLoadException. Paths come from format strings filled with the platform
 * name and, for road sections, the section id.
 */
using System;
using Obtanix.AssetBundles;
using Obtanix.Milero.UI;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero {
	public class ResourceManager : SingletonBehaviour<ResourceManager> {
		#region Types
		[System.Serializable]
		public class RoadSectionResourceHandler {
			public bool Debug_throw;

			public IObservable<Loaders.RoadSectionResource> Load(int sectionId, IProgress<ProgressContext<string>> progress) {
				return Observable.Create<Loaders.RoadSectionResource>(observer => {
					var assetBundlePath = GetRoadSectionAssetBundlePath(sectionId);


					return AssetBundleStoreManager.Instance
						.RegisterEntry(GetRoadSectionAssetBundlePath(sectionId), GetRoadSectionAssetBundleManifestName(sectionId))
						.SelectMany(_ => {
							var loader = new Loaders.RoadSectionResourceLoader(assetBundlePath, sectionId);
							var loaded = loader.Load(progress);

							// When Debug_throw is set, each loaded value is replaced by an
							// AssetBundleException, which the Catch below turns into a
							// ResourceLoadException as for a real failure.
							if (Debug_throw) {
								loaded = loaded.SelectMany(x => Observable.Throw<Loaders.RoadSectionResource>(new AssetBundleException("inner")));
							}

							return loaded;
						})
						.Catch<Loaders.RoadSectionResource, AssetBundleException>(ex => {
							Debug.LogError(ex);
							return Observable.Throw<Loaders.RoadSectionResource>(
								new ResourceLoadException("街道リソースのロードに失敗しました。", ex));
						}).Subscribe(observer);
				});
			}

			/// <summary>
			/// Releases the store's bundles for the section's path; the handler keeps no state of
			/// its own.
			/// </summary>
			public void Unload(int sectionId) {
				var assetBundlePath = GetRoadSectionAssetBundlePath(sectionId);
				AssetBundleStoreManager.Instance.UnloadAll(assetBundlePath);
			}
		}

		[System.Serializable]
		public class CommonResourceHandler {
			public IObservable<Loaders.CommonResource> Load(IProgress<ProgressContext<string>> progress) {
				return Observable.Create<Loaders.CommonResource>(observer => {
					return AssetBundleStoreManager.Instance
						.RegisterEntry(CommonAssetBundlePath, CommonAssetBundleManifestName)
						.SelectMany(_ => {
							var loader = new Loaders.CommonResourceLoader(CommonAssetBundlePath);

							// Each loaded value waits for Resources.UnloadUnusedAssets to finish
							// before it is passed on, and once the loader completes, the store
							// unloads every bundle under the common path.
							return loader.Load(progress)
								.DoOnCompleted(() => AssetBundleStoreManager.Instance.UnloadAll(CommonAssetBundlePath))
								.SelectMany(res => Resources.UnloadUnusedAssets().AsObservable().Select(__ => res));
						})
						.Catch<Loaders.CommonResource, AssetBundleException>(ex => {
							Debug.LogError(ex);
							return Observable.Throw<Loaders.CommonResource>(
								new ResourceLoadException("エリア共通リソースのロードに失敗しました。", ex));
						})
						.Subscribe(observer);
				});
			}
		}

		[System.Serializable]
		public class SpotPictureResourceHandler {
			/// <summary>
			/// progress may be null and is handed to the loader as is.
			/// </summary>
			public IObservable<Sprite> Load(Entities.SpotPictureEntity spotPictrueEntity, IProgress<ProgressContext<string>> progress = null) {
				return Observable.Create<Sprite>(observer => {
					// Uses the same bundle path and manifest as CommonResourceHandler, but nothing
					// here unloads the bundles afterwards.
					return AssetBundleStoreManager.Instance
						.RegisterEntry(CommonAssetBundlePath, CommonAssetBundleManifestName)
						.SelectMany(_ => {
							var loader = new Loaders.SpotPictureResourceLoader(spotPictrueEntity, CommonAssetBundlePath);
							return loader.Load(progress);
						})
						.Catch<Sprite, AssetBundleException>(ex => {
							Debug.LogError(ex);
							return Observable.Throw<Sprite>(new ResourceLoadException("スポット画像のロードに失敗しました。", ex));
						})
						.Subscribe(observer);
				});
			}
		}
		#endregion

		#region AssetBundle Paths

		private const string AssetBundleBasePath = "https://assets.example/apps/tourapp/assetbundles/v2.3/";

		private const string CommonAssetBundlePathFormat = AssetBundleBasePath + "Common/{0}/";

		/// <summary>
		/// string.Format fills {0} with the platform name and {1} with the section id, so for
		/// section 12 and platform name P the path ends in Spot/12/P/.
		/// </summary>
		private const string RoadSectionAssetBundlePathFormat = AssetBundleBasePath + "Spot/{1}/{0}/";

		public static string CommonAssetBundlePath {
			get { return string.Format(CommonAssetBundlePathFormat, AssetBundleUtility.GetPlatformName()); }
		}

		public static string GetRoadSectionAssetBundlePath(int sectionId) {
			return string.Format(RoadSectionAssetBundlePathFormat, AssetBundleUtility.GetPlatformName(), sectionId);
		}

		/// <summary>
		/// Both manifest formats hold only {0}, so each manifest name equals the platform name
		/// itself.
		/// </summary>
		private const string CommonAssetBundleManifestFormat = "{0}";
		private const string RoadSectionAssetBundleManifestFormat = "{0}";

		private static string CommonAssetBundleManifestName {
			get { return string.Format(CommonAssetBundleManifestFormat, AssetBundleUtility.GetPlatformName()); }
		}

		public static string GetRoadSectionAssetBundleManifestName(int sectionId) {
			return string.Format(RoadSectionAssetBundleManifestFormat, AssetBundleUtility.GetPlatformName(), sectionId);
		}
		#endregion


		/// <summary>
		/// RoadSection is serialized, so Debug_throw can be set in the Inspector; Unity does not
		/// serialize readonly fields, so Common and SpotPicture always start as these new
		/// instances.
		/// </summary>
		[SerializeField]
		public RoadSectionResourceHandler RoadSection = new RoadSectionResourceHandler();

		public readonly CommonResourceHandler Common = new CommonResourceHandler();

		public readonly SpotPictureResourceHandler SpotPicture = new SpotPictureResourceHandler();
	}
}
