/*
 * Map screen view. It forwards a newly loaded map container to its MapController and recenters the
 * map on every visibility change. On each main-scene load it shows the out-of-area panel only when
 * the argument allows player movement, and passes the argument to the top menu bar.
 */
using Obtanix.Milero.AssetBundleScripts.Maps;
using Obtanix.Milero.Scenes.Main.UI;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main
{
    public class MapView : ViewBase<MapView>
    {
        [SerializeField]
        private TopMenuBar2D topMenuBar;

        [SerializeField]
        private OutOfAreaPanel outOfAreaPanel;

        [SerializeField]
        private MapController mapController;

        public MapController MapController
        {
            get { return mapController; }
        }

        protected override void Awake()
        {
            base.Awake();
            MainScene.Instance.Loaded.Subscribe(OnLayerLoaded);
        }

        private void OnLayerLoaded(MainSceneArgument args)
        {
            outOfAreaPanel.gameObject.SetActive(args.AllowPlayerMove);
            topMenuBar.OnLayerLoad(args);
        }

        /// <summary>
        /// Runs on both show and hide, because the value is not checked.
        /// </summary>
        protected override void OnVisibleChanged(bool value)
        {
            mapController.ResetCameraPosition();
        }

        public void AttachMapAssetContainer(MapAssetContainer mapAssetContainer)
        {
            mapController.AttachMapAssetContainer(mapAssetContainer);
        }
    }
}
