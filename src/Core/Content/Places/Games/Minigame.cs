/*
 * Runs the shop item that opens a minigame, and makes each launch wait for a cooldown saved in
 * PlayerPrefs. OnAction reads LockedUntil through tsdifference. While the saved time is still in
 * the future, it shows a wait-or-pay dialogue whose Yes handler is PayForWaitTime. Otherwise it
 * starts a new cooldown with ResetTimer and loads the place named after the game object.
 * PayForWaitTime charges one coin per remaining whole second, moves the lock into the past and
 * calls OnAction again. The lock time and the high score are read from PlayerPrefsPath-based keys
 * on first use and cached in fields.
 */
using System;
using Game.Code.Core.AppData;
using Game.Code.Core.Content.ShopItems;
using Game.Code.Core.UI.UIScripts;
using Game.Code.Core.UI.UIScripts.Table;
using UnityEngine;

namespace Game.Code.Core.Content.Places.Games
{
    public class Minigame : ShopItem
    {
        /// <summary>
        /// Shared by every minigame, so only one wait dialogue exists at a time. Its OnYes handler
        /// belongs to the instance that created it.
        /// </summary>
        private static Dialogue _waitDialogue;
        public enum Category
        {
            Lights,
            Pexeso,
            Puzzle,
            Mice,
            FlappyEgg,
            Rats,
            EggCatching,
            SadEgg,
            G2048,
            TimberEgg,
            DontTapWhite
        }

        private static Minigame _lastActionMinigame;
        public int difficulty = 1;
        public Category category;
        public float timeToBeLockedFor = 60f;
        /// <summary>
        /// Cached text of the lock timestamp. Null means it has not yet been read from PlayerPrefs.
        /// </summary>
        private string _lockedUntil;
        /// <summary>
        /// -1 means not yet loaded. A missing PlayerPrefs int key reads as 0, so a game never
        /// played has a high score of 0.
        /// </summary>
        private int _highScore = -1;

        [SerializeField]
        protected MinigameAddon addon;

        public string LockedUntil
        {
            get
            {
                if (_lockedUntil == null)
                {
                    // An unset key gives an empty string, and OnAction treats that as unlocked.
                    _lockedUntil = PlayerPrefs.GetString(PlayerPrefsPath() + "minigame-lockTime");
                }
                return _lockedUntil;
            }
            set
            {
                _lockedUntil = value;
                PlayerPrefs.SetString(PlayerPrefsPath() + "minigame-lockTime", _lockedUntil);
            }
        }

        /// <summary>
        /// Time left until the lock expires, positive while locked. Example: locked until 12:01:00
        /// and now 12:00:30 gives +30 s. If parsing fails, outTime stays DateTime.MinValue and the
        /// result is hugely negative, which reads as unlocked.
        /// </summary>
        public TimeSpan tsdifference
        {
            get
            {
                DateTime outTime;

                // ResetTimer writes this text with the default DateTime string conversion, and it
                // is read back here with the default parse, so both sides must use the same
                // culture format.
                DateTime.TryParse(LockedUntil, out outTime);

                return outTime.Subtract(DateTime.UtcNow);
            }
        }

        public override void OnAction()
        {
            base.OnAction();
            // Recorded before the lock check, so lastActivatedMinigame points here even when the
            // launch is refused.
            _lastActionMinigame = this;
            if (!string.IsNullOrEmpty(LockedUntil))
            {
                if (tsdifference.TotalSeconds > 0)
                {
                    // If a wait dialogue is already open, no second dialogue or Yes handler is
                    // created.
                    if (_waitDialogue == null)
                    {
                        _waitDialogue = Dialogue.NotePlayerHasToWaitOrPay();
                        _waitDialogue.OnYes += PayForWaitTime;
                    }
                    return;
                }
            }
            // Launching starts the next cooldown of timeToBeLockedFor seconds straight away.
            ResetTimer();
            // The place path is "Games/" followed by this game object's name.
            ContentHandler.Instance.LoadPlaceWithTranslation("Games/" + gameObject.name);
            if (TableShop.LastestShop != null)
            {
                TableShop.LastestShop.Close();
            }
        }

        /// <summary>
        /// Locks the game until timeToBeLockedFor seconds from now (UTC), stored as text;
        /// tsdifference parses it back with TryParse.
        /// </summary>
        public void ResetTimer()
        {
            LockedUntil = string.Empty + DateTime.UtcNow.AddSeconds(timeToBeLockedFor);
        }

        #region Virtual
        virtual protected void Awake()
        {
            // Loads the shared HUD addon and parents it at this object's local origin. Subclasses
            // must call base.Awake before touching addon.
            addon = Prefabs.Load("UI/Controls/MinigameAddon").GetComponent<MinigameAddon>();
            addon.transform.parent = transform;
            addon.transform.localPosition = Vector3.zero;
        }
        public void PayForWaitTime()
        {
            // The lock has already expired: close the dialogue and launch without charging.
            if ((int)tsdifference.TotalSeconds < 0)
            {
                if (_waitDialogue != null)
                {
                    Destroy(_waitDialogue);
                }
                OnAction();
                return;
            }
            // The price is one coin per whole remaining second. For example, 45.8 s left costs 45
            // coins.
            if (MonoSingleton<PlayerData>.GetInstance().Currency >= (int)tsdifference.TotalSeconds)
            {
                MonoSingleton<PlayerData>.GetInstance().Currency -= (int)tsdifference.TotalSeconds;
                // Putting the lock one second in the past makes tsdifference negative, so the
                // following OnAction passes the lock check.
                LockedUntil = string.Empty + DateTime.UtcNow.AddSeconds(-1);
                if (_waitDialogue != null)
                {
                    Destroy(_waitDialogue);
                }
                OnAction();
            }
            else
            {
                // When coins are short, the player is sent to the playground menu (unless already
                // on a playground) and then notified.
                if (ContentHandler.Instance.CurrentPlace.GetComponent<Playground>() == null)
                {
                    Place.LoadPlayGroundWithMenu();
                }
                Dialogue.Notify("NOT-ENOUGH-COINS");
            }
        }


        protected void LoadPlayground()
        {
            ContentHandler.Instance.LoadPlace("Playground").GetComponent<Playground>().OpenGames();
        }
        #endregion
        /// <summary>
        /// With nothing recorded, falls back to a Minigame component on the current place and
        /// caches it. It stays null when there is none.
        /// </summary>
        public static Minigame lastActivatedMinigame
        {
            get
            {
                if (_lastActionMinigame == null)
                {
                    if (ContentHandler.Instance.CurrentPlace != null)
                    {
                        if (ContentHandler.Instance.CurrentPlace.GetComponent<Minigame>() != null)
                        {
                            _lastActionMinigame = ContentHandler.Instance.CurrentPlace.GetComponent<Minigame>();
                        }
                    }
                }
                return _lastActionMinigame;
            }
            set
            {
                _lastActionMinigame = value;
            }
        }

        /// <summary>
        /// Every assignment saves the value immediately and reports a "HIGHSCORE" action to
        /// WappierController.
        /// </summary>
        public int HighScore
        {
            get
            {
                if (_highScore == -1)
                {
                    _highScore = PlayerPrefs.GetInt(PlayerPrefsPath() + "HighScore");
                }
                return _highScore;
            }

            set
            {
                _highScore = value;
                PlayerPrefs.SetInt(PlayerPrefsPath() + "HighScore", (value));
                WappierController.Instance.TrackAction("HIGHSCORE");
            }
        }
    }
}
