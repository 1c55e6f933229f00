/*
 * Shows a static map image of a spot fetched from the Google Static Maps API and opens an
 * interactive map dialog on click. UpdateImage stores the entity, builds a request sized from the
 * Image rect and starts a download coroutine. The coroutine replaces the previous texture and
 * builds a sprite from the new one. The button does nothing until UpdateImage has stored an
 * entity. After that it opens a MapControlDialog under the enclosing Canvas, centred with a marker
 * on the spot at zoom 14.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Obtanix.Milero.Entities;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Obtanix.Milero.Scenes.Main.UI
{
    public class SpotMapFrame : MonoBehaviour
    {
        /// <summary>
        /// Kept so the previous download's texture can be destroyed when a new one arrives.
        /// </summary>
        private Texture2D mapTexture;

        [SerializeField]
        private Image image;

        [SerializeField]
        private Button button;

        [SerializeField]
        private MapControlDialog controlDialogPrefab;

        private SpotEntity spotEntity;

        private void Awake()
        {
            this.button.onClick.AddListener(this.OnMapButtonClick);
        }

        private void OnMapButtonClick()
        {
            // Ignores clicks that come before any UpdateImage call.
            if (this.spotEntity == null)
            {
                return;
            }

            var dialog = Instantiate(this.controlDialogPrefab);
            dialog.transform.SetParent(this.GetComponentInParent<Canvas>().transform, false);
            dialog.Open();
            dialog.SetLocationWithMarker(new Location()
            {
                Latitude = this.spotEntity.Latitude,
                Longitude = this.spotEntity.Longitude
            });
            dialog.Zoom = 14;
        }

        public void UpdateImage(SpotEntity spotData)
        {
            this.spotEntity = spotData;

            var rect = image.rectTransform.rect;
            // Half the on-screen size is requested because scale=2 in the query doubles the
            // returned pixels; e.g. a 600x400 rect requests size=300x200 and gets back a 600x400
            // image.
            int width = (int)(rect.width / 2);
            int height = (int)(image.rectTransform.rect.height / 2);
            var url = BuildQueryString(spotData, width, height);
            this.StartCoroutine(this.Download(url));
        }

        private string BuildQueryString(SpotEntity spotData, int width, int height)
        {
            var latitude = spotData.Latitude;
            var longitude = spotData.Longitude;
            var scale = 2;
            var zoom = 16;
            var sensor = false;

            var baseUrl = "http://maps.googleapis.com/maps/api/staticmap?";
            var q = new StringBuilder(baseUrl);

            q.AppendFormat("key={0}", "YOUR_GOOGLE_STATIC_MAP_API_KEY");
            // InvariantCulture keeps a dot as the decimal separator whatever the device locale, so
            // 35.5 is never written as 35,5.
            q.AppendFormat(CultureInfo.InvariantCulture, "&center={0},{1}", latitude, longitude);
            q.AppendFormat("&zoom={0}", zoom);
            q.AppendFormat("&size={0}x{1}", width, height);
            q.AppendFormat("&scale={0}", scale);
            // %7C is the URL-encoded pipe that separates the marker's size, its colour and its
            // coordinates.
            q.AppendFormat(CultureInfo.InvariantCulture, "&markers=size:{0}%7Ccolor:{1}%7C{2},{3}", "mid", "red", latitude, longitude);
            q.AppendFormat("&language={0}", "ja");
            q.AppendFormat("&sensor={0}", sensor ? "true" : "false");
            return q.ToString();
        }

        private IEnumerator Download(string url)
        {
            var www = new WWW(url);
            // Yielding the WWW suspends the coroutine until the request finishes.
            yield return www;

            // On error the previous image stays in place and only the error is logged.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
                yield break;
            }

            // The Image may have been destroyed while the request was in flight.
            if (this.image != null)
            {
                if (this.mapTexture != null)
                {
                    Destroy(this.mapTexture);
                }
                this.mapTexture = www.texture;

                var source = new Rect(Vector2.zero, new Vector2(this.mapTexture.width, this.mapTexture.height));
                // The sprite covers the full texture and uses a bottom-left pivot.
                this.image.sprite = Sprite.Create(this.mapTexture, source, Vector2.zero);
            }
        }
    }
}
