using System.Linq;
using Obtanix.Milero;
using Obtanix.Milero.Scenes.Main.UI;
using Obtanix.Milero.SQLs;
using Obtanix.Milero.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Obtanix.Tests.Milero.Main
{
    public class SpotInfoDialogTests
    {
        readonly GameObject prefabs;

        public SpotInfoDialogTests()
        {
            EngineLoop.Reset();
            prefabs = Scene.Root("Prefabs");
        }

        SpotPictureThumbnail Thumbnail(GameObject parent)
        {
            var icon = prefabs.Child("WatingIcon");
            var wating = icon.Add<WatingIcon>("sprites", new Sprite[0], "image", icon.Add<Image>());
            var go = parent.Child("Thumbnail");
            var bg = go.Child("Bg").Add<Image>();
            ((RectTransform)bg.transform).sizeDelta = new Vector2(300f, 200f);
            return go.Add<SpotPictureThumbnail>("bgImage", bg, "image", go.Child("Image").Add<Image>(), "button", go.Add<Button>(),
                "watingIconPrefab", wating, "copyrightText", go.Child("Copyright").Add<Text>());
        }

        SpotDetailInfoRow Row(string name, bool clickable)
        {
            var go = prefabs.Child(name);
            var description = go.Child("Description");
            return go.Add<SpotDetailInfoRow>("descriptionTextButton", clickable ? description.Add<Button>() : null,
                "descriptionText", description.Add<Text>(), "captionText", go.Child("Caption").Add<Text>());
        }

        GameObject DialogPrefab()
        {
            var dialog = prefabs.Child("SpotInfoDialog");
            var info = dialog.Child("Info");
            info.Add<SpotInfoFrame>("thumbnail", Thumbnail(info), "spotNameText", info.Child("Name").Add<Text>(), "spotSummaryText", info.Child("Summary").Add<Text>());
            var map = dialog.Child("Map");
            map.Add<SpotMapFrame>("image", map.Child("Image").Add<Image>(), "button", map.Add<Button>());
            var pictures = dialog.Child("Pictures");
            pictures.Add<SpotPictureFrame>("thumbnailPrefab", Thumbnail(prefabs), "thumbnailParent", pictures.Child("Content").transform);
            var details = dialog.Child("Details");
            details.Add<SpotDetailFrame>("rowPrefab", Row("Row", false), "clickableRowPrefab", Row("ClickableRow", true), "rowParent", details.Child("Rows").transform);
            return dialog.Add<SpotInfoDialog>("infoFrame", info.GetComponent<SpotInfoFrame>(), "mapFrame", map.GetComponent<SpotMapFrame>(),
                "pictureFrame", pictures.GetComponent<SpotPictureFrame>(), "detailFrame", details.GetComponent<SpotDetailFrame>()).gameObject;
        }

        [Fact]
        public void ShowsTheSpotAndAsksBeforeOpeningItsPageOrCallingIt()
        {
            MainScenes.App();
            var root = Scene.Root("Main");
            var render = root.CameraRig().Get<Camera>("renderCamera");
            root.Child("ResourceManager").Add<ResourceManager>();
            var canvas = root.Child("Canvas");
            canvas.Add<Canvas>();
            MessageBoxes.Build(canvas);
            var selector = root.Child("Launcher").Add<OrientatedPrefabSelector>("portrait", DialogPrefab(), "landscape", null);
            selector.gameObject.Add<SpotInfoDialogLauncher>("spotInfoDialogPrefabSelector", selector);
            root.SetActive(true);
            var spot = Frames.Single(new SpotEntitiesLoadSql(1).Execute()).Single(x => x.SpotId == 3);

            SpotInfoDialogLauncher.Instance.Launch(spot, canvas.transform);
            var dialog = canvas.GetComponentInChildren<SpotInfoDialog>();
            var rows = dialog.GetComponentInChildren<SpotDetailFrame>().Get<Transform>("rowParent");
            var pictures = dialog.GetComponentInChildren<SpotPictureFrame>().Get<Transform>("thumbnailParent");
            Assert.True(EngineLoop.RunUntil(() => rows.childCount == 6 && pictures.GetComponentInChildren<SpotPictureThumbnail>()?.Image.sprite != null, 10f));
            Scene.Steps(2);

            var texts = dialog.GetComponentInChildren<SpotInfoFrame>();
            Assert.Equal("泉岳寺せんがくじ", texts.Get<Text>("spotNameText").text);
            Assert.Equal("赤穂義士の墓所がある寺。", texts.Get<Text>("spotSummaryText").text);
            var thumbnail = texts.Get<SpotPictureThumbnail>("thumbnail");
            Assert.Equal("s3_p1", thumbnail.Image.sprite.texture.name);
            Assert.False(thumbnail.WatingIconVisible);
            Assert.Equal("s3_p2", pictures.GetComponentInChildren<SpotPictureThumbnail>().Image.sprite.texture.name);
            Assert.NotNull(dialog.GetComponentInChildren<SpotMapFrame>().Get<Image>("image").sprite);
            Assert.False(render.enabled);
            var details = rows.OfType<Transform>().Select(x => x.GetComponent<SpotDetailInfoRow>()).ToArray();
            Assert.Equal(new[] { "住所", "URL", "営業時間", "定休日", "入場料", "電話番号" }, details.Select(x => x.Caption));
            Assert.Equal(new[] { "東京都港区高輪2丁目11-1", "https://www.example.jp/tokaido/spots/3", "7:00～18:00", "なし", "境内無料", "03-0000-0003" },
                details.Select(x => x.Description));

            details[1].Get<Button>("descriptionTextButton").Click();
            Assert.Equal("Webページを開きます。", MessageBoxes.Current.Text());
            MessageBoxes.Current.Press(MessageBoxButtonType.No);
            EngineLoop.Step();
            Assert.Empty(EngineLoop.OpenedUrls);
            details[1].Get<Button>("descriptionTextButton").Click();
            MessageBoxes.Current.Press(MessageBoxButtonType.Yes);
            EngineLoop.Step();
            details[5].Get<Button>("descriptionTextButton").Click();
            MessageBoxes.Current.Press(MessageBoxButtonType.Yes);
            Assert.Equal(new[] { "https://www.example.jp/tokaido/spots/3", "tel://0300000003" }, EngineLoop.OpenedUrls);
        }
    }
}
