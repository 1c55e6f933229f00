/*
 * Fills a detail panel with caption and description rows built from a SpotDetailInfo. It adds an
 * address row, a clickable URL row, one row per detail entry, and a clickable phone row when a
 * number is present, all parented under rowParent in that order. Clicking the URL or phone row
 * shows a yes/no confirmation through MessageBoxLauncher. Only a Yes answer opens the URL or a tel
 * link built from the row's text.
 */
using System;
using Obtanix.Milero.Entities;
using Obtanix.Milero.UI;
using UniRx;
using UnityEngine;
using System.Text.RegularExpressions;

namespace Obtanix.Milero.Scenes.Main.UI
{
    public class SpotDetailFrame : MonoBehaviour
    {
        [SerializeField]
        private SpotDetailInfoRow rowPrefab;

        [SerializeField]
        private SpotDetailInfoRow clickableRowPrefab;

        [SerializeField]
        private Transform rowParent;

        public void Initialize(SpotDetailInfo info)
        {
            // SetParent appends each row as the last child, so rows appear in creation order.
            this.CreateRow("住所", info.Address, this.rowPrefab);

            // The URL row is always created, even when info.Url is empty.
            var urlRow = this.CreateRow("URL", info.Url, this.clickableRowPrefab);
            urlRow.DescriptionClicked += this.OnUrlClicked;

            foreach (var row in info.Details)
            {
                this.CreateRow(row.Name, row.Value, this.rowPrefab);
            }

            // The phone row is skipped entirely when the number is null or empty.
            if (!string.IsNullOrEmpty(info.PhoneNumber))
            {
                var telRow = this.CreateRow("電話番号", info.PhoneNumber, this.clickableRowPrefab);
                telRow.DescriptionClicked += this.OnTelClicked;
            }
        }

        private void OnUrlClicked(SpotDetailInfoRow row)
        {
            // The Where filter drops every answer but Yes, and the row's Description is read only
            // when Yes arrives.
            MessageBoxLauncher.Instance.Open(MessageBoxType.YesNo, Messages.WebPageConfirm, MessageBoxSize.Small, 28)
                .Where(x => x == MessageBoxResult.Yes)
                .Subscribe(x => Application.OpenURL(row.Description));
        }

        private void OnTelClicked(SpotDetailInfoRow row)
        {
            MessageBoxLauncher.Instance.Open(MessageBoxType.YesNo, Messages.TellConfirm, MessageBoxSize.Small, 28)
                .Where(x => x == MessageBoxResult.Yes)
                .Subscribe(x =>
                {
                    var digits = Regex.Replace(row.Description, "[^\\d]", string.Empty);
                    var url = string.Format("tel://{0}", digits);
                    Debug.Log("open url --- " + url);
                    Application.OpenURL(url);
                });
        }

        private SpotDetailInfoRow CreateRow(string caption, string description, SpotDetailInfoRow prefab)
        {
            // worldPositionStays false on the next line keeps the prefab's local layout values
            // once the copy is placed under rowParent.
            var row = Instantiate(prefab);
            row.transform.SetParent(this.rowParent, false);
            row.Caption = caption;
            row.Description = description;
            return row;
        }
    }
}
