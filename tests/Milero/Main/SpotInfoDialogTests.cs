/*
 * Builds a scene with the menu host, camera rig and dialogs, then launches the information dialog
 * for spot 3 of section 1. The first test waits for six detail rows and a loaded thumbnail. It
 * then checks the texts, pictures and map, and that the render camera is off. It also checks that
 * the URL and phone rows ask through a message box before anything is opened. The second test
 * points the database route at another port only while Launch runs. The picture request fails, but
 * the later detail request succeeds.
 */
using System;
using System.Linq;
using Obtanix.Example;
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
        public SpotInfoDialogTests()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void ShowsTheSpotAndAsksBeforeOpeningItsPageOrCallingIt()
        {
            // AppMain with the resource manager and the message boxes, then the camera rig and the dialogs.
            MenuHost.BuildInitialize(35.5474, 139.7128);
            var root = MainSceneBuilder.Node("Main", null);
            var render = MainSceneBuilder.CameraRig(root).Get<Camera>("renderCamera");
            MainSceneBuilder.Dialogs(root);
            root.gameObject.SetActive(true);
            var spot = Frames.Single(new SpotEntitiesLoadSql(1).Execute()).Single(x => x.SpotId == 3);

            SpotInfoDialogLauncher.Instance.Launch(spot, root);
            var dialog = root.GetComponentInChildren<SpotInfoDialog>();
            var rows = dialog.GetComponentInChildren<SpotDetailFrame>().Get<Transform>("rowParent");
            var pictures = dialog.GetComponentInChildren<SpotPictureFrame>().Get<Transform>("thumbnailParent");
            // Rows and pictures arrive over several frames, so the loop runs until all six rows
            // exist and the strip's first thumbnail has a sprite, within the 10f limit. The ?.
            // keeps the check false, rather than throwing, while no thumbnail exists yet.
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
            // Rows are read in child order, so the caption and description asserts also fix the
            // order of the six rows.
            var details = rows.OfType<Transform>().Select(x => x.GetComponent<SpotDetailInfoRow>()).ToArray();
            Assert.Equal(new[] { "住所", "URL", "営業時間", "定休日", "入場料", "電話番号" }, details.Select(x => x.Caption));
            Assert.Equal(new[] { "東京都港区高輪2丁目11-1", "https://www.example.jp/tokaido/spots/3", "7:00～18:00", "なし", "境内無料", "03-0000-0003" },
                details.Select(x => x.Description));

            details[1].Get<Button>("descriptionTextButton").Click();
            Assert.Equal("Webページを開きます。", MessageBoxes.Current.Text());
            // Answering No must leave the recorded list of opened URLs empty, even after a step.
            MessageBoxes.Current.Press(MessageBoxButtonType.No);
            EngineLoop.Step();
            Assert.Empty(EngineLoop.OpenedUrls);
            // The same row asked again and answered Yes records the page URL.
            details[1].Get<Button>("descriptionTextButton").Click();
            MessageBoxes.Current.Press(MessageBoxButtonType.Yes);
            EngineLoop.Step();
            details[5].Get<Button>("descriptionTextButton").Click();
            MessageBoxes.Current.Press(MessageBoxButtonType.Yes);
            // No step is taken after the last Yes, yet both URLs are already recorded.
            Assert.Equal(new[] { "https://www.example.jp/tokaido/spots/3", "tel://0300000003" }, EngineLoop.OpenedUrls);
        }

        [Fact]
        public void DetailsStillLoadWhenThePicturesCannotBeRead()
        {
            MenuHost.BuildInitialize(35.5474, 139.7128);
            var root = MainSceneBuilder.Node("Main", null);
            MainSceneBuilder.CameraRig(root);
            MainSceneBuilder.Dialogs(root);
            root.gameObject.SetActive(true);
            var spot = Frames.Single(new SpotEntitiesLoadSql(1).Execute()).Single(x => x.SpotId == 3);

            // The database can't be reached while the dialog asks for the pictures, and can again by the details.
            var map = Environment.GetEnvironmentVariable("UNITY_HOST_MAP");
            // Only the tourapp entry in UNITY_HOST_MAP is switched from port 8080 to port 9, and
            // only around Launch. The finally restores the map even if Launch throws, so later
            // requests and later tests use the working server.
            Environment.SetEnvironmentVariable("UNITY_HOST_MAP", map.Replace("tourapp/=http://127.0.0.1:8080/", "tourapp/=http://127.0.0.1:9/"));
            try
            {
                SpotInfoDialogLauncher.Instance.Launch(spot, root);
            }
            finally
            {
                Environment.SetEnvironmentVariable("UNITY_HOST_MAP", map);
            }

            var dialog = root.GetComponentInChildren<SpotInfoDialog>();
            var rows = dialog.GetComponentInChildren<SpotDetailFrame>().Get<Transform>("rowParent");
            Assert.True(EngineLoop.RunUntil(() => rows.childCount == 6, 10f));
            // The failed picture request leaves the strip with no thumbnail, while the six detail
            // rows still appear.
            Assert.Null(dialog.GetComponentInChildren<SpotPictureFrame>().Get<Transform>("thumbnailParent").GetComponentInChildren<SpotPictureThumbnail>());
        }
    }
}
