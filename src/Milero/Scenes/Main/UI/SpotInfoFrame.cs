/*
 * Shows a spot's name and summary and loads one picture into a thumbnail. LoadThumbnail shows a
 * waiting icon and loads the picture through ResourceManager. When the picture arrives, it sets
 * the sprite, hooks a click that opens an ImagePreviewDialog with that image under the enclosing
 * Canvas, and hides the waiting icon. Load errors are only logged.
 */
using System;
using Obtanix.Milero.Entities;
using Obtanix.Milero.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Obtanix.Milero.Scenes.Main.UI
{
    public class SpotInfoFrame : MonoBehaviour
    {
        [SerializeField]
        private SpotPictureThumbnail thumbnail;

        [SerializeField]
        private Text spotNameText;

        [SerializeField]
        private Text spotSummaryText;

        [SerializeField]
        private ImagePreviewDialog imagePreviewDialogPrefab;

        public void Initialize(SpotEntity spotData)
        {
            // The two names are joined with no separator; e.g. "A" and "B" give "AB", and a null
            // Name2 adds nothing.
            this.spotNameText.text = spotData.Name1 + spotData.Name2;
            this.spotSummaryText.text = spotData.Summary;
        }

        private void OnThumbnailClicked(SpotPictureThumbnail thumbnail)
        {
            var dialog = Instantiate(this.imagePreviewDialogPrefab);
            dialog.transform.SetParent(this.GetComponentInParent<Canvas>().transform, false);
            dialog.Initialize(thumbnail.Image);
            dialog.Open();
        }

        public void LoadThumbnail(SpotPictureEntity info)
        {
            this.thumbnail.WatingIconVisible = true;

            ResourceManager.Instance.SpotPicture.Load(info).Subscribe(x =>
                {
                    // Unity's overloaded equality reports a destroyed frame as null, so a result
                    // arriving after destruction is ignored.
                    if (this == null)
                    {
                        return;
                    }
                    // The second argument is empty for every road section id except 17.
                    this.thumbnail.SetSprite(x, info.RoadSectionId != 17 ? string.Empty : "Example Photo Co.");
                    // The click handler is attached only once the image exists, so the preview
                    // cannot open before loading finishes.
                    this.thumbnail.Clicked += this.OnThumbnailClicked;
                    this.thumbnail.WatingIconVisible = false;
                },
                ex => Debug.LogError(ex)
            ).AddTo(this);
        }
    }
}
