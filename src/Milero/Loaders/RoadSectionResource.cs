using System.Collections.Generic;
using Obtanix.Milero.Entities;
using Obtanix.Milero.PrefabPlacement;
using UnityEngine;

namespace Obtanix.Milero.Loaders
{
    /// <summary>
    /// Filled step by step by RoadSectionResourceLoader; each property is only set once its load
    /// step has finished.
    /// </summary>
    public class RoadSectionResource
    {
        /// <summary>
        /// 建物配置情報
        /// </summary>
        public PrefabPlacement.PrefabPlacement PrefabPlacement { get; set; }

        /// <summary>
        /// 地形データ
        /// </summary>
        public Object TerrainPrefab { get; set; }

        /// <summary>
        /// 経路データ
        /// </summary>
        public Object RoutePrefab { get; set; }

        /// <summary>
        /// 移動地点情報
        /// </summary>
        public Object[] RoadSectionTransferTriggerPrefabs { get; set; }

        /// <summary>
        /// 装飾オブジェクト情報
        /// </summary>
        public Object[] DecorationPrefabs { get; set; }

        /// <summary>
        /// スポット情報
        /// </summary>
        public Dictionary<SpotEntity, Object> SpotMap { get; set; }

        /// <summary>
        /// プレファブ類のアセットバンドル
        /// </summary>
        public AssetBundle PrefabsAssetBundle { get; set; }

        /// <summary>
        /// 配置情報のアセットバンドル
        /// </summary>
        public AssetBundle PlacementInfoAssetBundle { get; set; }

        /// <summary>
        /// 移動地点情報のアセットバンドル
        /// </summary>
        public AssetBundle RoadSectionTransferTriggerAssetBundle { get; set; }

        /// <summary>
        /// 装飾オブジェクトのアセットバンドル
        /// </summary>
        public AssetBundle DecorationPrefabAssetBundle { get; set; }
    }
}
