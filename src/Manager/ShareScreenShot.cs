/*
 * Saves the rendered screen as a PNG under persistentDataPath; the returned coroutine lets a
 * caller, as UIManager.GameOver does, wait until the file is written.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Manager
{
    public class ShareScreenShot : Singleton<ShareScreenShot>
    {
        /// <summary>
        /// Writes the screen as persistentDataPath/screenshot{index}.png, captured at the end of
        /// the frame.
        /// </summary>
        public Coroutine TakeScreenshot(int index)
        {
            return StartCoroutine(Capture(index));
        }

        private IEnumerator Capture(int index)
        {
            // Unity requires the frame to finish rendering before a screen capture is read.
            yield return new WaitForEndOfFrame();

            Texture2D texture = ScreenCapture.CaptureScreenshotAsTexture();
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "screenshot" + index + ".png"), texture.EncodeToPNG());
            Destroy(texture);
        }
    }
}
