/*
 * Requires a tk2dSprite and keeps an unassigned field for it.
 */
using UnityEngine;

namespace Game.Code.Core.UI.UIScripts.Shop
{

    [RequireComponent(typeof(tk2dSprite))]
    public class CreatureRankSprite : MonoBehaviour
    {
        private tk2dSprite Sprite;

        void Start()
        {

        }

    }
}
