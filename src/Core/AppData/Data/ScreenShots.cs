/*
 * Persistent singleton that writes a camera frame to a PNG file a fixed delay after a request,
 * with a white flash sprite that fades out. TakeScreenShotAndSave turns the flash white and starts
 * a coroutine that waits two seconds, then stores the name and size and raises a flag.
 * OnPostRender, which Unity calls after a camera renders, sees the flag, captures the frame and
 * clears the flag. Update fades the flash each frame. Per-hash screenshot counts are kept in
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

namespace Game.Code.Core.AppData.Data
{
    public class ScreenShots : MonoSingletonPersistent<ScreenShots>
    {
        public Camera activeCamera;
        public tk2dSlicedSprite flash;
        private bool _screenShotRequired = false;
        private string screenName;
        private int width;
        private int height;
        static Color TRANSPARENT = new Color(1, 1, 1, 0);

        public Texture2D LoadScreenShot(string screenShotName)
        {
            // LoadImage replaces the texture's size with the PNG's own, so the screen-sized
            // allocation is only a starting point.
            Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            tex.LoadImage(FileIO.ReadFromFile(screenShotName + ".png"));
            return tex;
        }

        public void TakeScreenShotAndSave(string screenName, int width, int height)
        {
            flash.color = Color.white;
            StartCoroutine(TakeScreenShotAndSave(screenName, width, height, 2f));
        }
        IEnumerator TakeScreenShotAndSave(string screenName, int width, int height, float time)
        {
            yield return new WaitForSeconds(time);
            _screenShotRequired = true;

            this.screenName = screenName;
            this.width = width;
            this.height = height;
        }

        void OnPostRender()
        {
            if (_screenShotRequired == true)
            {
                takeScreenShotAndSave();
                _screenShotRequired = false;
            }
        }
        void takeScreenShotAndSave()
        {
            Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            // Reads from the current render target, starting at the bottom-left corner, so width
            // and height must fit inside it.
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            byte[] bytes = tex.EncodeToPNG();
            FileIO.SaveToFile(bytes, screenName + ".png");

            // Textures hold native memory that only Destroy releases, so the temporary copy is
            // freed once the bytes are written.
            Destroy(tex);
        }

        void Update()
        {
            if (flash != null && flash.color != TRANSPARENT)
            {
                // Each frame covers a quarter of the remaining distance, e.g. alpha 1 → 0.75 →
                // 0.5625.
                flash.color = Color.Lerp(flash.color, TRANSPARENT, 0.25f);
            }
        }

        /// <summary>
        /// PlayerPrefs.GetInt returns 0 for a hash that has never been stored.
        /// </summary>
        public int GetAmountOfScreenShotsForHash(string hash)
        {
            return PlayerPrefs.GetInt("AmountOfScreenShots-" + hash);
        }

        public void SetAmountOfScreenShotsForHash(string hash, int amount)
        {
            PlayerPrefs.SetInt("AmountOfScreenShots-" + hash, amount);
        }

        Texture2D RescaleTexture(Texture2D original, float s)
        {
            // Nearest-neighbour scaling: with s = 0.5 a 100x80 image becomes 50x40, taking every
            // second pixel. The original is destroyed, so callers must not use it afterwards.
            var texture = new Texture2D((int)(original.width * s), (int)(original.height * s), TextureFormat.RGB24, false);
            for (int x = 0; x < texture.width; x++)
            {
                for (int y = 0; y < texture.height; y++)
                {
                    texture.SetPixel(x, y, original.GetPixel((int)(x / s), (int)(y / s)));
                }
            }
            Destroy(original);
            texture.Apply();
            return texture;
        }
    }
}
