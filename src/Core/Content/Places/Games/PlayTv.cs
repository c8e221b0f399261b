/*
 * Makes a "PLAY" label blink by setting its alpha from a fast sine wave every frame.
 */
using UnityEngine;

namespace Game.Code.Core.Content.Places.Games
{
    public class PlayTV : MonoBehaviour
    {
        private tk2dTextMesh text;

        [UsedImplicitly]
        private void Start()
        {
            text = GetComponent<tk2dTextMesh>();
        }

        [UsedImplicitly]
        private void Update()
        {
            // Sin+1 swings alpha between 0 and 2, repeating about every 0.42 s (2π/15).
            text.color = new Color(text.color.r, text.color.g, text.color.b, Mathf.Sin(Time.time * 15) + 1);
            text.text = "PLAY";
        }
    }
}
