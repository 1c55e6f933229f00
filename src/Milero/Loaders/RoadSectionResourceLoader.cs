/*
 * Loads everything one road section needs, as ordered stream factories for ResourceLoaderBase. It
 * covers the terrain and route prefabs, the building placement data parsed from JSON, the transfer
 * trigger and decoration prefabs, and a map from spot entities to their loaded assets. Each asset
 * bundle stream stores its bundle on the shared RoadSectionResource, and the asset stream after it
 * reads that bundle when it is called. The decoration bundle is optional: if it is missing, the
 * loader logs this and ends with an empty decoration array. The three protected helpers turn each
 * bundle or asset load into a ProgressContext report under a caption.
 */
using System;
using LitJson;
using UnityEngine;
using UniRx;
using Obtanix.AssetBundles;
using Obtanix.Milero.Entities;
using Obtanix.Milero.PrefabPlacement;
using System.Collections.Generic;
using UniLinq;
using Object = UnityEngine.Object;

namespace Obtanix.Milero.Loaders
{
    public class RoadSectionResourceLoader : ResourceLoaderBase<RoadSectionResource>
    {
        private const string PrefabAssetBundleName = "assetbundlespot/prefabs";
        private const string PlacementInfoAssetBundleName = "assetbundlespot/placementinfo";
        private const string RoadSectionTransferTriggerAssetBundleName = "assetbundlespot/roadsectiontransfertriggers";
        private const string DecorationPrefabAssetBundleName = "assetbundlespot/decorations/prefabs";

        private const string TerrainAssetName = "Terrains";
        private const string ArchitecturePlacementInfoAssetName = "Architectures";
        private const string RouteAssetName = "Route";

        private readonly string assetBundlePath;
        /// <summary>
        /// Used only to build the SpotResourceLoader in SpotsStream.
        /// </summary>
        private readonly int sectionId;

        private readonly RoadSectionResource resource = new RoadSectionResource();

        public RoadSectionResourceLoader(string assetBundlePath, int sectionId)
        {
            this.assetBundlePath = assetBundlePath;
            this.sectionId = sectionId;
        }

        protected override RoadSectionResource ResultResource { get { return resource; } }

        protected override IEnumerable<LoadStreamFactory> PrepareLoadStreams()
        {
            // Each bundle stream comes directly before the streams that read its bundle from
            // resource, and terrain and route both read PrefabsAssetBundle. Reordering so an asset
            // stream runs first would hand AssetBundleAssetLoader an unset bundle. SpotsStream
            // uses its own loader and stands last.
            return new LoadStreamFactory[]
            {
                PrefabsAssetBundleStream,
                TerrainAssetStream,
                RouteAssetStream,
                PlacementInfoAssetBundleStream,
                PlacementInfoAssetStream,
                RoadSectionTransferTriggerAssetBundleStream,
                RoadSectionTransferTriggerAssetsStream,
                DecorationPrefabAssetBundleStream,
                DecorationPrefabAssetsStream,
                SpotsStream
            };
        }

        #region assets load streams

        private IObservable<Unit> PrefabsAssetBundleStream(IProgress<ProgressContext<string>> progress)
        {
            // The terrain bundle caption is used because this bundle also holds the terrain and
            // route assets.
            return LoadAssetBundle(PrefabAssetBundleName, LoadingMessages.TerrainAssetBundle, progress)
                .Do(x =>
                {
                    resource.PrefabsAssetBundle = x;
                })
                .AsUnitObservable();
        }

        private IObservable<Unit> TerrainAssetStream(IProgress<ProgressContext<string>> progress)
        {
            return LoadAsset(resource.PrefabsAssetBundle, TerrainAssetName, LoadingMessages.TerrainAsset, progress)
                .Do(x =>
                {
                    resource.TerrainPrefab = x;
                })
                .AsUnitObservable();
        }

        private IObservable<Unit> RouteAssetStream(IProgress<ProgressContext<string>> progress)
        {
            return LoadAsset(resource.PrefabsAssetBundle, RouteAssetName, LoadingMessages.RouteAsset, progress)
                .Do(x =>
                {
                    resource.RoutePrefab = x;
                })
                .AsUnitObservable();
        }

        private IObservable<Unit> RoadSectionTransferTriggerAssetBundleStream(IProgress<ProgressContext<string>> progress)
        {
            return LoadAssetBundle(RoadSectionTransferTriggerAssetBundleName, LoadingMessages.OtherAssetBundle, progress)
                .Do(x =>
                {
                    resource.RoadSectionTransferTriggerAssetBundle = x;
                })
                .AsUnitObservable();
        }

        private IObservable<Unit> RoadSectionTransferTriggerAssetsStream(IProgress<ProgressContext<string>> progress)
        {
            return LoadAllAssets(resource.RoadSectionTransferTriggerAssetBundle, LoadingMessages.OtherAsset, progress)
                .Do(x =>
                {
                    resource.RoadSectionTransferTriggerPrefabs = x;
                })
                .AsUnitObservable();
        }

        private IObservable<Unit> DecorationPrefabAssetBundleStream(IProgress<ProgressContext<string>> progress)
        {
            return
                LoadAssetBundle(DecorationPrefabAssetBundleName, LoadingMessages.OtherAssetBundle, progress)
                    .Do(x =>
                    {
                        resource.DecorationPrefabAssetBundle = x;
                    })
                    .CatchIgnore<AssetBundle, AssetBundleNotFoundException>(ex =>
                    {
                        Debug.Log(ex.Message);
                    })
                    .AsUnitObservable();
        }

        private IObservable<Unit> DecorationPrefabAssetsStream(IProgress<ProgressContext<string>> progress)
        {
            // With no decoration bundle, progress jumps straight to 1 so the step still shows as
            // done. DecorationPrefabs becomes an empty array rather than null, and the empty
            // observable completes at once.
            if (resource.DecorationPrefabAssetBundle == null)
            {
                progress.Report(new ProgressContext<string>(1f, LoadingMessages.OtherAsset));
                resource.DecorationPrefabs = new Object[0];
                return Observable.Empty<Unit>();
            }

            return LoadAllAssets(resource.DecorationPrefabAssetBundle, LoadingMessages.OtherAsset, progress)
                .Do(x =>
                {
                    resource.DecorationPrefabs = x;
                })
                .AsUnitObservable();
        }

        private IObservable<Unit> PlacementInfoAssetBundleStream(IProgress<ProgressContext<string>> progress)
        {
            return LoadAssetBundle(PlacementInfoAssetBundleName, LoadingMessages.PlacementInfoAssetBundle, progress)
                .Do(x =>
                {
                    resource.PlacementInfoAssetBundle = x;
                })
                .AsUnitObservable();
        }

        private IObservable<Unit> PlacementInfoAssetStream(IProgress<ProgressContext<string>> progress)
        {
            // The placement asset is a TextAsset holding JSON. LitJson parses its text into a
            // JsonData tree, which the PrefabPlacement constructor turns into the placement model.
            return LoadAsset(resource.PlacementInfoAssetBundle, ArchitecturePlacementInfoAssetName, LoadingMessages.PlacementInfoAsset, progress)
                .Select(x => x as TextAsset) // 配置情報は、TextAsset
                .Select(x => JsonMapper.ToObject(x.text))
                .Select(x => new PrefabPlacement.PrefabPlacement(x))
                .Do(x =>
                {
                    resource.PrefabPlacement = x;
                })
                .AsUnitObservable();
        }

        private IObservable<Unit> SpotsStream(IProgress<ProgressContext<string>> progress)
        {
            // Spot assets are loaded by a nested loader with the same path and section, and it
            // reports through the same progress sink.
            var loader = new SpotResourceLoader(assetBundlePath, sectionId);
            return loader.Load(progress)
                .Select(x => x.SpotDataList.ToDictionary(
                    entity => entity, // key
                    entity => x.GetLoadedAsset(entity.SpotId))) // value
                .Do(x =>
                {
                    resource.SpotMap = x;
                })
                .AsUnitObservable();
        }

        #endregion

        #region load helpers

        /// <summary>
        /// The bundle name is resolved under this loader's assetBundlePath, and the stream emits
        /// only the bundle taken from the completed load result.
        /// </summary>
        protected IObservable<AssetBundle> LoadAssetBundle(string name, string caption, IProgress<ProgressContext<string>> progress)
        {
            var progressReporter = new Progress<float>(p =>
            {
                progress.Report(new ProgressContext<string>(p, caption));
            });
            return AssetBundleStoreManager.Instance.Load(assetBundlePath, name, progressReporter)
                .WhenCompleted()
                .Select(x => x.AssetBundle);
        }

        /// <summary>
        /// Reports every progress update under the caption, then emits the single asset from the
        /// completed result.
        /// </summary>
        protected IObservable<Object> LoadAsset(AssetBundle assetBundle, string name, string caption, IProgress<ProgressContext<string>> progress)
        {
            var loader = new AssetBundleAssetLoader(assetBundle);
            return loader.LoadAssetAsync(name)
                .DoOnProgress(res =>
                {
                    progress.Report(new ProgressContext<string>(res.Progress, caption));
                })
                .WhenCompleted()
                .Select(x => x.Asset);
        }

        /// <summary>
        /// Same as LoadAsset but emits every asset in the bundle as one array, which the trigger
        /// and decoration streams store directly.
        /// </summary>
        protected IObservable<Object[]> LoadAllAssets(AssetBundle assetBundle, string caption, IProgress<ProgressContext<string>> progress)
        {
            var loader = new AssetBundleAssetLoader(assetBundle);
            return loader.LoadAllAssetAsync()
                .DoOnProgress(res =>
                {
                    progress.Report(new ProgressContext<string>(res.Progress, caption));
                })
                .WhenCompleted()
                .Select(x => x.AllAssets);
        }

        #endregion
    }
}
