/*
 * Shows how much time the player's current egg has left, as text and as a progress bar, and
 * updates both on each fixed step. The panel destroys itself once PlayerData has no current egg.
 * Its static formatters turn seconds into display text, and other screens use them too.
 */
using System;
using GaldaLin;
using Game.Code.Core.AppData;
using Game.Code.Core.Content;
using Game.Code.Core.Content.Characters;
using Game.Code.Core.Content.Spawners;
using Game.Code.Core.UI.UIScripts.Shop;
using UnityEngine;
using Game.Code.Core.Content.States;
using Game.Code.Core.UI.UIScripts.Dialogues;
using Object = System.Object;

namespace Game.Code.Core.UI.UIScripts
{
    public class HatchPanel : MonoBehaviour
    {
        public tk2dTextMesh label;
        public tk2dSlicedSprite bar;

        AdMob.AdSpace _ad;
        private PlayerData _data;
        private float _maxBarWidth;

        private void Awake()
        {
            var p = transform.localPosition;
            _data = MonoSingleton<PlayerData>.GetInstance();
            

            
        }

        void Start()
        {
            // Records the bar's full width before FixedUpdate starts shrinking it.
            _maxBarWidth = bar.dimensions.x;
        }
        
        void FixedUpdate()
        {
            if (MonoSingleton<PlayerData>.GetInstance().CurrentEgg == null)
            {
                Destroy(gameObject);
                return;
            }


            if (label != null)
            {
                var txt = formatTime(_data.CurrentEgg.timeToHatch - _data.CurrentEgg.timeLived);

                // The label is only rewritten when the text changes.
                if (!label.text.Equals(txt))
                {
                    label.text = txt;
                }
            }

            var progress = _data.CurrentEgg.timeLived / _data.CurrentEgg.timeToHatch;

            if (bar != null)
            {
                // The bar never drops below 2.5% or goes past full: at width 200 and progress 0 it
                // is drawn 5 wide.
                bar.dimensions = new Vector2(_maxBarWidth*Mathf.Clamp(progress, 0.025f, 1f), bar.dimensions.y);
            }

        }







        public static string formatTime(float timeToHatch)
        {
            if (timeToHatch < 0)
                timeToHatch = 0;

            // The cast applies before the multiply, so fractions of a second are dropped: 90061.7
            // gives 90061 seconds, shown as "1d 1h 1m ".
            var ts = new TimeSpan((long) timeToHatch*10000000);

            return ts.Days + "d " + ts.Hours + "h " + ts.Minutes + "m ";
        }

        public static string formatTimeDays(float timeToHatch)
        {
            if (timeToHatch < 0)
                timeToHatch = 0;

            var ts = new TimeSpan((long) timeToHatch*10000000);


            // Only whole days are shown, so 172799 seconds gives "1 DAYS".
            return ts.Days + " DAYS";
        }
    }
}
