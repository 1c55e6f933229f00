/*
 * Loads one spot picture as a Sprite, in two ordered stream factories for ResourceLoaderBase. The
 * first fetches the bundle whose name is built from the entity's road section and bundle name, and
 * stores it in a field. The second reads that field, loads the named asset, checks that it is a
 * Texture2D and wraps the whole texture in a Sprite that becomes ResultResource. A missing or
 * non-texture asset fails the stream with an AssetBundleException.
 */
using System;
using UnityEngine;
using UniRx;
using Obtanix.Milero.Entities;
using LitJson;
using System.Collections.Generic;
using Obtanix.AssetBundles;

namespace Obtanix.Milero.Loaders
{
    public class SpotPictureResourceLoader : ResourceLoaderBase<Sprite>
    {
        private readonly SpotPictureEntity info;
        private readonly string assetBundlePath;
        /// <summary>
        /// Set by PictureAssetBundleLoadStream and read by PictureAssetLoadStream, so the two must
        /// run in that order.
        /// </summary>
        private AssetBundle assetBundle;
        private Sprite resource;

        public SpotPictureResourceLoader(SpotPictureEntity info, string assetBundlePath)
        {
            this.info = info;
            this.assetBundlePath = assetBundlePath;
        }

        protected override Sprite ResultResource { get { return resource; } }

        string AssetBundleName
        {
            get
            {
                // For example, RoadSectionId 3 and AssetBundleName "a" give
                // "assetbundlecommon/spotpictures/3/a".
                return string.Format("assetbundlecommon/spotpictures/{0}/{1}",
                    info.RoadSectionId, info.AssetBundleName);
            }
        }

        protected override IEnumerable<LoadStreamFactory> PrepareLoadStreams()
        {
            return new LoadStreamFactory[]
            {
                PictureAssetBundleLoadStream,
                PictureAssetLoadStream
            };
        }

        #region assets loads

        private IObservable<Unit> PictureAssetBundleLoadStream(IProgress<ProgressContext<string>> progress)
        {
            var progressReporter = new Progress<float>(p =>
            {
                // The progress is reported with an empty caption, and the asset stream reports no
                // progress at all.
                progress.Report(new ProgressContext<string>(p, string.Empty));
            });
            return AssetBundleStoreManager.Instance.Load(assetBundlePath, AssetBundleName, progressReporter)
                .WhenCompleted()
                .Do(x =>
                {
                    assetBundle = x.AssetBundle;
                })
                .AsUnitObservable();
        }

        private IObservable<Unit> PictureAssetLoadStream(IProgress<ProgressContext<string>> progress)
        {
            var loader = new AssetBundleAssetLoader(assetBundle);
            return loader.LoadAssetAsync(info.AssetName)
                .WhenCompleted()
                .Select(x =>
                {
                    // Only the first loaded asset is used; no assets, or a first asset that is not
                    // a Texture2D, throws and ends the stream with an error.
                    if (x.AllAssets.Length == 0)
                    {
                        throw new AssetBundleException(string.Format(
                            "アセット({0})は存在しません。", info.AssetName));
                    }
                    var texture = x.AllAssets[0] as Texture2D;
                    if (texture == null)
                    {
                        throw new AssetBundleException(string.Format(
                            "アセット({0})は{1}ではありません。", info.AssetName, typeof(Texture2D).Name));
                    }
                    // The rect covers the full texture, and pivot Vector2.zero puts the sprite's
                    // origin at its bottom-left corner.
                    return Sprite.Create(texture,
                        new Rect(Vector2.zero, new Vector2(texture.width, texture.height)), Vector2.zero);
                })
                .Do(x =>
                {
                    resource = x;
                })
                .AsUnitObservable();
        }
        #endregion
    }
}
