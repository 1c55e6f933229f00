/*
 * Fills a row of thumbnails for a spot's pictures and opens a preview dialog when one is clicked.
 * Initialize calls LoadPictures, which calls LoadPicture for each entity in input order. Each call
 * creates its thumbnail with a waiting icon straight away and returns that picture's load
 * sequence. The sequences are concatenated, so the sprites are applied in order, each one frame
 * after its load arrives. Thumbnails destroyed in the meantime are skipped. Errors are logged, and
 * successes need no handling beyond the per-thumbnail updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obtanix.Milero.Entities;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main.UI
{
    public class SpotPictureFrame : MonoBehaviour
    {
        [SerializeField]
        private Obtanix.Milero.Scenes.Main.UI.SpotPictureThumbnail thumbnailPrefab;

        [SerializeField]
        private Transform thumbnailParent;

        [SerializeField]
        private Obtanix.Milero.UI.ImagePreviewDialog previewDialogPrefab;

        public void Initialize(IEnumerable<SpotPictureEntity> infos)
        {
            this.LoadPictures(infos).Subscribe(x =>
            {
            }, ex =>
            {
                Debug.LogError(ex);
            }).AddTo(this);
        }

        private void OnThumbnailClicked(SpotPictureThumbnail thumbnail)
        {
            var dialog = Instantiate(this.previewDialogPrefab);
            dialog.transform.SetParent(this.GetComponentInParent<Canvas>().transform, false);
            dialog.Initialize(thumbnail.Image);
            dialog.Open();
        }

        private IObservable<UniRx.Unit> LoadPictures(IEnumerable<SpotPictureEntity> infos)
        {
            // ToArray forces every LoadPicture call right now, so all thumbnails and waiting icons
            // exist before the first load is subscribed. Concat then subscribes to the loads one
            // after another, so an error stops the later pictures from loading.
            return infos.Select(x =>
            {
                return this.LoadPicture(x);
            }).ToArray().Concat().Delay(System.TimeSpan.FromMilliseconds(200)).AsUnitObservable();
        }

        private IObservable<Sprite> LoadPicture(SpotPictureEntity info)
        {
            var thumbnail = Instantiate(this.thumbnailPrefab);
            thumbnail.transform.SetParent(this.thumbnailParent, false);
            thumbnail.Clicked += this.OnThumbnailClicked;
            thumbnail.WatingIconVisible = true;

            // The Where drops a result once its thumbnail is destroyed, and DelayFrame(1) applies
            // the sprite on the next frame.
            return ResourceManager.Instance.SpotPicture.Load(info).Where(_ => thumbnail != null)
                .DelayFrame(1)
                .Do(x =>
                {
                    thumbnail.SetSprite(x, info.RoadSectionId != 17 ? string.Empty : "Example Photo Co.");
                }, () => thumbnail.WatingIconVisible = false);
        }
    }
}
