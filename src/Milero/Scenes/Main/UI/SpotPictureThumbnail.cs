using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

using Obtanix.Milero.UI;

namespace Obtanix.Milero.Scenes.Main.UI
{
    public class SpotPictureThumbnail : MonoBehaviour
    {
        [SerializeField]
        private Image bgImage;
        [SerializeField]
        private Image image;
        [SerializeField]
        private Button button;
        [SerializeField]
        private WatingIcon watingIconPrefab;
        [SerializeField]
        private Text copyrightText;

        private WatingIcon watingIcon;

        public event Action<SpotPictureThumbnail> Clicked = (a) => { };

        public Image Image
        {
            get { return image; }
        }

        public bool WatingIconVisible
        {
            get
            {
                // Reports false when the icon has never been created.
                return (watingIcon == null) ? false : watingIcon.gameObject.activeSelf;
            }
            set
            {
                // The first assignment, even to false, creates the icon; later assignments only
                // switch it on or off.
                if (watingIcon == null)
                {
                    watingIcon = Instantiate(watingIconPrefab);
                    watingIcon.transform.SetParent(bgImage.transform, false);
                }

                watingIcon.gameObject.SetActive(value);
            }
        }

        public void SetSprite(Sprite sprite, string copyright = null)
        {
            if (image == null)
            {
                return;
            }

            image.sprite = sprite;
            var size = CalcImageSize(sprite);

            image.rectTransform.SetSize(size);

            copyrightText.text = !string.IsNullOrEmpty(copyright) ? string.Format("©{0}", copyright) : string.Empty;

            ShowImage();
        }

        private Vector2 CalcImageSize(Sprite sprite)
        {
            var containerSize = bgImage.rectTransform.rect.size;
            var scaledSize = sprite.bounds.size;

            var wRatio = containerSize.x / scaledSize.x;
            var hRatio = containerSize.y / scaledSize.y;

            // Uses the smaller of the two ratios so the sprite fits both ways. Example: a 200x100
            // container and a 400x100 sprite give ratios 0.5 and 1, so the size is 200x50.
            return scaledSize * (wRatio > hRatio ? hRatio : wRatio);
        }

        private void ShowImage()
        {
            image.gameObject.SetActive(true);
            var color = image.color;
            // Alpha is reset to 0 before the fade, so each call fades in from transparent whatever
            // the alpha was before.
            color.a = 0f;
            image.color = color;

            image.DOFade(1f, 0.5f);
        }

        private void Awake()
        {
            button.onClick.AddListener(OnClicked);
            // The picture stays hidden until SetSprite calls ShowImage.
            image.gameObject.SetActive(false);
        }

        private void OnClicked()
        {
            Clicked(this);
        }
    }
}
