/*
 * Tints the attached sprite from the current egg's health on each physics step. Red stays 1, and
 * green and blue are (health + 50) / 100, so health 0 gives (1, 0.5, 0.5). The sprite is rebuilt
 * only when the colour has moved by more than 0.01.
 */
using UnityEngine;
using Game.Code.Core.AppData;

namespace Game.Code.Core.Content.Characters.Ext
{
    public class EyeColorController : MonoBehaviour
    {
        private tk2dSprite eyeSprite;

        // Use this for initialization
        void Start()
        {
            eyeSprite = GetComponent<tk2dSprite>();
        }

        void FixedUpdate()
        {
            if(eyeSprite != null)
            {
                Color res = new Color(1.0f, (PlayerData.GetInstance().CurrentEgg.health+50) / 100f, (PlayerData.GetInstance().CurrentEgg.health+ 50) / 100f, 1);
                if ( ColorHelper.DistanceC4(eyeSprite.color, res) > 0.01f)
                {
                    eyeSprite.color = res;
                    eyeSprite.ForceBuild();
                }
            }
        }
    }
}
