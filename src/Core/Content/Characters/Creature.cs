using System;
using Game.Code.Core.AppData;
using Game.Code.Core.AppData.Data;
using Game.Code.Core.Content.ShopItems;
using UnityEngine;

namespace Game.Code.Core.Content.Characters {
    /// <summary>
    /// Shop item for a creature. Its per-creature values live in PlayerPrefs under a key prefix
    /// built from the runtime type name, item name and id. Largest score and egg hash are read on
    /// first access and cached, and their setters write through. A non-empty egg hash marks the
    /// creature as hatched. Screenshots go through the ScreenShots singleton under CreatureHash
    /// plus an index, with a stored count that gives the next index.
    /// </summary>
    public class Creature : ShopItem {
        public string Description = "Bla bla bla";
        public int _reward = 1000;
        private string _eggHash;
        /// <summary>
        /// -1 means not loaded. A missing stored score caches as 0.
        /// </summary>
        private int _largestScore = -1;

        /// <summary>
        /// Serialized. Any value at or below -1 is replaced on first read by 3600 times the id, so
        /// id 3 gives 10800.
        /// </summary>
        [SerializeField] private float _hatchTime = -1;
        
        public int LargestScore {
            get {
                if (_largestScore == -1) {
                    _largestScore = PlayerPrefs.GetInt(CreaturePlayerPrefsPath() + "score");
                }
                return _largestScore;
            }
            set {
                _largestScore = value;
                PlayerPrefs.SetInt(CreaturePlayerPrefsPath() + "score", _largestScore);
            }
        }

        public string EggHash {
            get {
                // null means not loaded. An empty string is cached when nothing is stored, so the
                // prefs are not read again.
                if (_eggHash == null) {
                    string hash = PlayerPrefs.GetString(CreaturePlayerPrefsPath() + "hash");
                    if (string.IsNullOrEmpty(hash)) {
                        _eggHash = string.Empty;
                    }
                    else {
                        _eggHash = hash;
                    }
                }
                return _eggHash;
            }
            set {
                _eggHash = value;
                PlayerPrefs.SetString(CreaturePlayerPrefsPath() + "hash", _eggHash);
            }
        }

        public bool hasBeenHatchedByPlayer () {
            return !String.IsNullOrEmpty(EggHash);
        }

        public float hatchTime {
            get {
                if (_hatchTime <= -1) {
                    _hatchTime = 3600*getId();
                }
                return _hatchTime;
            }
        }

        public int AmountOfScreenShots () {
            return MonoSingletonPersistent<ScreenShots>.Instance.GetAmountOfScreenShotsForHash(CreatureHash);
        }

        public Texture2D GetScreenShot (int index) {
            // Valid indices run from 0 to count-1, so a count of 2 allows 0 and 1.
            if (index >= AmountOfScreenShots() || index < 0) {
                throw new IndexOutOfRangeException("Screenshot index");
            }
            return MonoSingletonPersistent<ScreenShots>.Instance.LoadScreenShot(CreatureHash + "-" + index);
        }

        public void TakeNewScreenShot () {
            // The current count is the new index: with 2 shots, the new one is saved as
            // CreatureHash-2 and the count becomes 3.
            int number = AmountOfScreenShots();
            MonoSingletonPersistent<ScreenShots>.Instance
                .TakeScreenShotAndSave(CreatureHash + "-" + number, Screen.width, Screen.height);
            MonoSingletonPersistent<ScreenShots>.Instance.SetAmountOfScreenShotsForHash(CreatureHash, number + 1);
        }

        private String CreaturePlayerPrefsPath () {
            // For ItemName "Rex" and id 5 on a Creature, this gives "creatures/Creature-Rex/5",
            // and the score key is "creatures/Creature-Rex/5score".
            return "creatures/" + GetType().Name + "-" + ItemName + "/" + getId();
        }

        public string CreatureHash {
            // Unlike the prefs path, this omits type and id, so items with the same ItemName share
            // screenshots.
            get { return "creature-" + ItemName; }
        }
    }
}
