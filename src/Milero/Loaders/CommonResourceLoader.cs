/*
 * Loads the shared map asset bundle and its map prefab, and also the common architecture bundle
 * when those architectures are not yet in the pool, as ordered stream factories for
 * ResourceLoaderBase. Each factory turns a progress sink into a Unit observable and writes its
 * result into the CommonResource held here or into the CommonAssetPool singleton. Later factories
 * read what earlier ones stored, so the map prefab load needs the map bundle and storing
 * architectures needs the architecture bundle; the list order must keep that.
 */
using System;
using UnityEngine;
using UniRx;
using System.Collections.Generic;
using System.Linq;
using Obtanix.Milero.Entities;
using Obtanix.Milero.PrefabPlacement;
using Obtanix.AssetBundles;

namespace Obtanix.Milero.Loaders
{
    public class CommonResourceLoader : ResourceLoaderBase<CommonResource>
    {
        private const string CommonArchitectureAssetBundlePath = "assetbundlecommon/architectures/prefabs";
        private const string MapAssetBundlePath = "assetbundlecommon/map";

        private const string MapAssetName = "MapAssetContainer";

        private readonly string assetBundlePath;

        /// <summary>
        /// One instance per loader, filled in place by the streams and returned as-is by
        /// ResultResource.
        /// </summary>
        private readonly CommonResource resource = new CommonResource();

        public CommonResourceLoader(string assetBundlePath)
        {
            this.assetBundlePath = assetBundlePath;
        }

        protected override CommonResource ResultResource { get { return resource; } }


        protected override IEnumerable<LoadStreamFactory> PrepareLoadStreams()
        {
            var streams = new List<LoadStreamFactory>()
            {
                MapAssetBundleStream,
                MapAssetStream,
            };

            // CommonAssetPool is a shared singleton, so once any loader has stored the
            // architectures, later loaders list only the two map streams. Otherwise the bundle
            // factory is added before the store factory because StoreCommonArchitectures reads the
            // bundle it sets.
            if (!CommonAssetPool.Instance.IsArchitectureStored)
            {
                streams.Add(LoadCommonArchitectureBundle);
                streams.Add(StoreCommonArchitectures);
            }
            return streams.ToArray();
        }

        #region map

        private IObservable<Unit> MapAssetBundleStream(IProgress<ProgressContext<string>> progress)
        {
            // Adapts the store manager's float progress into a ProgressContext tagged with the map
            // caption.
            var progressReporter = new Progress<float>(p =>
            {
                progress.Report(new ProgressContext<string>(p, LoadingMessages.MapAsset));
            });
            return AssetBundleStoreManager.Instance.Load(assetBundlePath, MapAssetBundlePath, progressReporter)
                .WhenCompleted()
                .Do(x =>
                {
                    // MapAssetStream reads this field when it is called, so this stream must
                    // finish first.
                    resource.MapAssetBundle = x.AssetBundle;
                })
                .AsUnitObservable();
        }

        private IObservable<Unit> MapAssetStream(IProgress<ProgressContext<string>> progress)
        {
            // resource.MapAssetBundle is read at call time, not when the list is built, so this
            // factory must follow MapAssetBundleStream.
            var loader = new AssetBundleAssetLoader(resource.MapAssetBundle);
            return loader.LoadAssetAsync(MapAssetName)
                .DoOnProgress(res =>
                {
                    progress.Report(new ProgressContext<string>(res.Progress, LoadingMessages.MapAsset));
                })
                .WhenCompleted()
                .Select(x => x.Asset)
                .Do(x =>
                {
                    // The prefab goes into the shared pool rather than into resource.
                    CommonAssetPool.Instance.MapPrefab = x;
                })
                .AsUnitObservable();
        }
        #endregion

        #region architecture

        private IObservable<Unit> LoadCommonArchitectureBundle(IProgress<ProgressContext<string>> progress)
        {
            var progressReporter = new Progress<float>(p =>
            {
                progress.Report(new ProgressContext<string>(p, LoadingMessages.CommonArchitectureAssetBundle));
            });
            return AssetBundleStoreManager.Instance.Load(assetBundlePath, CommonArchitectureAssetBundlePath,
                    progressReporter)
                .WhenCompleted()
                .Do(
                    x =>
                    {
                        resource.CommonArchitectureAssetBundle = x.AssetBundle;
                    }
                )
                .AsUnitObservable();
        }

        private IObservable<Unit> StoreCommonArchitectures(IProgress<ProgressContext<string>> progress)
        {
            // Uses the bundle set by LoadCommonArchitectureBundle and wraps the pool's float
            // progress under the architecture caption.
            return CommonAssetPool.Instance.StoreArchitectures(
                resource.CommonArchitectureAssetBundle,
                p => { progress.Report(new ProgressContext<string>(p, LoadingMessages.ArchitectureAsset)); });
        }
        #endregion
    }
}
