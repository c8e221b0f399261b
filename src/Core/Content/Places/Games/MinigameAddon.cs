/*
 * Drives the HUD shared by minigames: score, time and lives text plus a tap-to-start panel. Score
 * and Lives are kept only as displayed text and parsed back when read. Time keeps a float and
 * shows only its whole seconds. The Has* flags show or hide each field's parent group. Tapping the
 * panel raises OnStart, which a game subscribes to; Started hides the panel without raising it.
 */
using System;
using Game.Code.Core.UI.UIScripts;
using Game.Code.Core.UI.UIScripts.Table;
using UnityEngine;

namespace Game.Code.Core.Content.Places.Games
{
    public class MinigameAddon : MonoBehaviour
    {
        /// <summary>
        /// Invoked without a null check, so something must subscribe before the panel can be
        /// tapped.
        /// </summary>
        public Action OnStart;

        #region Designers Elements

        [SerializeField]
        [UsedImplicitly]
        private tk2dTextMesh scoreValue;
        [SerializeField]
        [UsedImplicitly]
        private tk2dTextMesh timeValue;
        [SerializeField]
        [UsedImplicitly]
        private tk2dTextMesh livesValue;
        [SerializeField]
        [UsedImplicitly]
        private GameObject TapToStart;
        #endregion

        private float _floatTime;

        public int Score
        {
            get
            {
                // Parses the displayed text, so the text must always hold a plain integer.
                return (int.Parse(scoreValue.text));
            }
            set
            {
                scoreValue.text = "" + value;
                scoreValue.ForceBuild();
            }
        }
        public float Time
        {
            get
            {
                return _floatTime;
            }
            set
            {
                _floatTime = value;
                // The display truncates, so 12.9 shows as 12, while the getter still returns 12.9.
                timeValue.text = "" + (int)_floatTime;
                timeValue.ForceBuild();
            }
        }
        public int Lives
        {
            get
            {
                return (int.Parse(livesValue.text));
            }
            set
            {
                // Clamped to 0..9999 before display, so -3 is shown and later read back as 0.
                value = Mathf.Clamp(value, 0, 9999);
                livesValue.text = "" + value;
                livesValue.ForceBuild();
            }
        }

        [UsedImplicitly]
        private void ClickOnTapToStart()
        {
            OnStart();
            TapToStart.SetActive(false);
        }

        public bool HasScore
        {
            get
            {
                // Reports the parent group's own active flag, not whether it is visible in the
                // hierarchy.
                return scoreValue.transform.parent.gameObject.activeSelf;
            }
            set
            {
                scoreValue.transform.parent.gameObject.SetActive(value);
            }
        }
        public bool HasLives
        {
            get
            {
                return livesValue.transform.parent.gameObject.activeSelf;
            }
            set
            {
                livesValue.transform.parent.gameObject.SetActive(value);
            }
        }
        public bool HasTime
        {
            get
            {
                return timeValue.transform.parent.gameObject.activeSelf;
            }
            set
            {
                timeValue.transform.parent.gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// For games that start without a tap: hides the prompt without firing OnStart.
        /// </summary>
        internal void Started()
        {
            TapToStart.SetActive(false);
        }
    }
}
