/*
 * Captures a screenshot, waits until its file exists, then passes the file path with a fixed
 * message to SocialConnector.Share. The work runs as a coroutine wrapped in an observable.
 */
using System.Collections;
using System.IO;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main
{
    public class ScreenShotSharer
    {
        public void Share()
        {
            Observable.FromCoroutine(() => ShareScreenShotCore(), false).Subscribe();
        }

        private IEnumerator ShareScreenShotCore()
        {
            // Time.time in the name gives captures taken at different times separate files.
            string fileName = string.Format("image{0}.png", Time.time);
            Application.CaptureScreenshot(fileName);

            string path = string.Format("{0}/{1}", Application.persistentDataPath, fileName);

            // The capture is written after the frame, so this loop waits frame by frame until the
            // file exists under persistentDataPath; it has no time limit.
            do
            {
                yield return new WaitForEndOfFrame();
            } while (!File.Exists(path));

            Debug.Log("capture -- " + path);

            SocialConnector.SocialConnector.Share("東海道アプリで撮影しました。", "http://www.app-developer.example", path);
        }
    }
}
