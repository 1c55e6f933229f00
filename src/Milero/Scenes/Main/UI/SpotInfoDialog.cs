/*
 * Fills a spot dialog's four frames for the spot given to Initialize, which must be called before
 * the dialog opens. On opening, a coroutine fills the info and map frames at once, then loads the
 * spot's picture list, then its detail info. Each query finishes before the next step reads its
 * field, and query errors are logged to the console.
 */
using System.Collections;
using System.Linq;
using UniRx;
using UnityEngine;

using Obtanix.Milero.Entities;
using Obtanix.Milero.SQLs;
using Obtanix.Milero.UI;
using Obtanix.Web.SqlClient;

namespace Obtanix.Milero.Scenes.Main.UI
{
    public class SpotInfoDialog : Dialog
    {
        [SerializeField]
        private SpotInfoFrame infoFrame;
        [SerializeField]
        private SpotMapFrame mapFrame;
        [SerializeField]
        private SpotPictureFrame pictureFrame;
        [SerializeField]
        private SpotDetailFrame detailFrame;

        private SpotEntity spotData;
        private SpotDetailInfo detailInfo;
        private SpotPictureEntity[] picturePathInfos;

        public void Initialize(SpotEntity spotData)
        {
            this.spotData = spotData;
        }

        protected override void OnBeforeOpen()
        {
            // The load starts as the dialog opens, so the frames fill while it is shown; the
            // coroutine runs on this component.
            StartCoroutine(LoadCore());
        }

        private IEnumerator LoadCore()
        {
            infoFrame.Initialize(spotData);
            mapFrame.UpdateImage(spotData);
            // Waits for the picture query so that picturePathInfos is set before it is read below.
            yield return StartCoroutine(LoadPicturePathInfo());

            // If the picture query failed, picturePathInfos is still null and no picture is shown.
            if (picturePathInfos != null && picturePathInfos.Count() > 0)
            {
                // The first picture becomes the thumbnail and the rest go to the picture frame; a
                // single picture leaves that frame an empty array.
                infoFrame.LoadThumbnail(picturePathInfos.First());
                pictureFrame.Initialize(picturePathInfos.Skip(1).ToArray());
            }

            yield return StartCoroutine(LoadSpotDetail());
            // If the detail query failed, detailInfo keeps its earlier value (null on the first
            // load) and is passed on as it is.
            detailFrame.Initialize(detailInfo);

        }

        private IEnumerator LoadPicturePathInfo()
        {
            var sql = new SpotPictureEntitiesLoadSql(spotData);

            yield return sql.Execute()
                .Do(x => picturePathInfos = x)
                .DoOnError(ex =>
                {
                    Debug.LogError(ex);
                })
                .StartAsCoroutine();
        }

        private IEnumerator LoadSpotDetail()
        {
            var sql = new SpotDetailInfoLoadSql(spotData);

            yield return sql.Execute()
                .Do(x => detailInfo = x.Parse())
                .DoOnError(ex =>
                {
                    Debug.LogError(ex);
                })
                .StartAsCoroutine();
        }
    }
}
