/*
 * A 4x4 sliding-number minigame. A swipe is measured between the UI item's down and up events.
 * OnDiff picks a direction from the dominant axis and runs that move four times so tiles slide all
 * the way to the wall, then re-arms merging and adds a new 2. map is the only board state, while
 * each Number2048 animates its own position. The game ends when AddNumber finds no free cell.
 */
using System;
using GaldaLin.Analytics;
using GaldaLin.Analytics.Implementation;
using Game.Code.Core.AppData;
using Game.Code.Core.UI.UIScripts;
using SoundEffects;
using UnityEngine;

namespace Game.Code.Core.Content.Places.Games._2048 {
    public class Game2048 : Minigame {
        /// <summary>
        /// Spacing between cell centres in local units; both AddNumber and Number2048.Move multiply
        /// cell indices by it.
        /// </summary>
        public const float Step = 0.3815f;

        [SerializeField]
        private tk2dUIItem uiItem;

        public Number2048 prefab;

        private bool      IsPlaying {
            get; set;
        }

        /// <summary>
        /// Indexed [x, y], with x growing to the right and y growing upward, matching the move
        /// directions.
        /// </summary>
        private readonly Number2048[,] map = new Number2048[4,4];

        private Vector3 lastTouchPos = Vector3.zero;

        private void Start() {
            addon.HasScore = true;

            // Fills the shared colour table before any tile sets Value, because Value indexes that
            // table.
            prefab.RandomizeColors();

            prefab.gameObject.SetActive (false);

            addon.OnStart += () => {
                                 IsPlaying = true;
                                 AddNumber (2);
                             };

            uiItem.OnDown += () => {
                                 lastTouchPos = Input.mousePosition;
                             };

            uiItem.OnUp += () => {
                               if (!IsPlaying) {
                                   return;
                               }

                               OnDiff (Input.mousePosition - lastTouchPos);
                           };
        }

        private void OnDiff(Vector3 diff) {

            for (int i = 0; i < 4; i++) {
                // Ties and a zero-length swipe fall to the vertical branch, and a non-positive y
                // means down. For example, diff (30, -80) moves down, and so does (0, 0).
                if (Mathf.Abs (diff.x) > Mathf.Abs (diff.y)) {
                    if (diff.x > 0) {
                        MoveRight ();
                    } else {
                        MoveLeft ();
                    }
                } else {
                    if (diff.y > 0) {
                        MoveUp ();
                    } else {
                        MoveDown ();
                    }
                }
            }

            // Re-arms merging for the next swipe. A tile merged in this swipe keeps HasAction
            // false through all four passes, so it cannot merge twice.
            foreach (var mapItem in map) {
                if (mapItem != null) {
                    mapItem.HasAction = true;
                }
            }

            // A new tile is added after every swipe, even one that moved nothing.
            AddNumber (2);
        }

        private void MoveDown() {
            for (int x = 0; x < 4; x++) {
                // Rows 1 to 3 only, nearest the wall first, because row 0 has no row below it.
                for (int y = 1; y < 4; y++) {
                    if (y > 0 && map[x,y] != null) {
                        Move (x, y, 0, -1);
                    }
                }
            }
        }

        private void MoveUp() {
            for (int x = 0; x < 4; x++) {
                // Starts at row 3 and skips it, so the tiles nearest the top wall move first.
                for (int y = 3; y >= 0; y--) {
                    if (y < 3 && map[x,y] != null) {
                        Move (x, y, 0, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Moves one tile a single step by (xx, yy). Into an empty cell the tile simply shifts.
        /// Into an equal tile, if neither has merged this swipe, the mover doubles, the score gains
        /// the doubled value (two 4s add 8), and the target is destroyed and replaced by the mover.
        /// An unequal or already-merged neighbour blocks the move.
        /// </summary>
        private void Move(int x, int y, int xx, int yy) {
            if (map[x + xx, y + yy] != null) {
                if ((map[x + xx, y + yy].Value == map[x, y].Value) && map[x + xx, y + yy].HasAction && map[x, y].HasAction) {
                    map[x, y].Move (x + xx, y + yy);
                    addon.Score += map[x+xx, y+yy].Value*2;
                    map[x, y].Value *= 2;

                    if (map[x, y].Value == 2048) {
                        SoundManager.GetInstance ().Play ("Victory");
                    }

                    map[x, y].HasAction = false;
                    Destroy (map[x + xx, y + yy].gameObject);
                    map[x + xx, y + yy] = map[x, y];
                    map[x, y]           = null;

                    SoundManager.GetInstance ().Play ("2048Join");
                }
            } else {
                map[x, y].Move (x + xx, y + yy);
                map[x + xx, y + yy] = map[x, y];
                map[x, y]           = null;
            }
        }

        private void MoveLeft() {
            // Columns 1 to 3 only, nearest the wall first, because column 0 has no column to its
            // left.
            for (int x = 1; x < 4; x++) {
                for (int y = 0; y < 4; y++) {
                    if (x > 0 && map[x, y] != null) {
                        Move (x, y, -1, 0);
                    }
                }
            }
        }

        private void MoveRight() {
            // Starts at column 3 and skips it, so the tiles nearest the right wall move first.
            for (int x = 3; x >= 0; x--) {
                for (int y = 0; y < 4; y++) {
                    if (x < 3 && map[x, y] != null) {
                        Move (x, y, 1, 0);
                    }
                }
            }
        }

        private void AddNumber(int val) {
            var numb = (Instantiate (prefab.gameObject) as GameObject).GetComponent <Number2048> ();
            numb.Value            = val;
            numb.transform.parent = transform;

            bool placed = false;

            // Probes random cells up to 50000 times; reaching that limit counts as a full board
            // and ends the game.
            for (int attempts = 0; attempts < 50000; attempts++) {
                int x = UnityEngine.Random.Range (0, 4);
                int y = UnityEngine.Random.Range (0, 4);
                if (map[x, y] == null) {
                    map[x, y] = numb;
                    numb.transform.localPosition += new Vector3 (Step*x, Step*y, -1);
                    numb.gameObject.SetActive (true);
                    placed = true;
                    break;
                }
            }

            if (!placed) {
                IsPlaying = false;

                var newRecord = false;

                if (addon.Score > HighScore) {
                    HighScore = addon.Score;
                    newRecord = true;
                }

                var event2048Score = new AnalyticsEvent ("Games:2048:Score", addon.Score);
                AGAnalytics.Asset.PushEvent (event2048Score);

                // Passes score/100 and score/50 in the positions where DontTap passes experience
                // and gold, so a score of 1000 gives 10 and 20.
                Dialogue.NotifyPlayerWonMinigame (addon.Score / 100, addon.Score / 50, addon.Score, HighScore, newRecord, true);
            }
        }
    }
}
