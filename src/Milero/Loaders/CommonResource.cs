using UnityEngine;

namespace Obtanix.Milero.Loaders
{
    /// <summary>
    /// Filled by CommonResourceLoader; the map prefab and the building prefabs themselves go to
    /// CommonAssetPool.
    /// </summary>
    public class CommonResource
    {
        /// <summary>
        /// 地図のアセットバンドル
        /// </summary>
        public AssetBundle MapAssetBundle { get; set; }

        /// <summary>
        /// 共通建物のアセットバンドル
        /// </summary>
        public AssetBundle CommonArchitectureAssetBundle { get; set; }
    }
}
