/*
 * Runs the pairs memory game. It builds a width×height grid of PexesoUnit cards and lets the
 * player reveal two at a time. Matching pairs are removed for a point; mismatches are flipped
 * back. FixedUpdate runs the clock and scans revealed cards each step to start the remove or hide
 * coroutine, while _clicks and _animation keep a single pair in progress. A cleared board grows by
 * two in its shorter side and is rebuilt. Running out of time, or clearing a board past the size
 * limit, saves the high score, sends an analytics event and shows the result dialogue once.
 */
using System.Collections;
using System.Collections.Generic;
using GaldaLin.Analytics;
using GaldaLin.Analytics.Implementation;
using Game.Code.Core.UI.UIScripts;
using SoundEffects;
using UnityEngine;

namespace Game.Code.Core.Content.Places.Games.Pexeso
{
    public class PexesoController : Minigame
    {
        public GameObject prefab;
        public Transform container;
        /// <summary>
        /// The grid starts at 2×2 and grows by 2 on one side after each cleared board.
        /// </summary>
        private int width = 2;
        private int height = 2;
        public float step = 0.1f;
        private List<PexesoUnit> pexesos = new List<PexesoUnit>();
        public tk2dTextMesh Timer;
        /// <summary>
        /// Seconds left on the clock. resetAll sets it to 50 at the start of each board.
        /// </summary>
        private float _timeLeft = 100;
        private Dialogue dialogue;
        /// <summary>
        /// Makes sure the result dialogue is built only once, even after it is closed.
        /// </summary>
        private bool dialogueSent;
        private int _turn = 0;
        /// <summary>
        /// Cards revealed this turn. Further reveals are refused at 2 until resetTurn sets it back
        /// to 0.
        /// </summary>
        private int _clicks = 0;
        /// <summary>
        /// True while a hide or remove coroutine is waiting. Coroutines started during that time do
        /// nothing.
        /// </summary>
        bool _animation = false;
        private float starttime;
        private List<int> availableTypes;
        public List<PexesoUnit> Pexesos
        {
            get
            {
                return pexesos;
            }
        }

        public bool isMyTurn
        {
            get
            {
                return true;
            }
        }

        public bool isAITurn
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Matched cards are removed from the list, so an empty list means the board is cleared.
        /// </summary>
        public bool finished
        {
            get
            {
                return pexesos.Count == 0;
            }
        }

        /// <summary>
        /// On first use for a board, picks width*height/2 distinct types from 1..12. It then draws
        /// one at random and redraws recursively if two cards already hold it. Cards whose Type is
        /// still -1 are not counted. The largest board reached, 6×4, needs 12 pairs, which uses
        /// every type from 1 to 12.
        /// </summary>
        public int getType()
        {
            if (availableTypes == null)
            {
                availableTypes = new List<int>();
                for (int a = 0; a < (width * height) / 2f; a++)
                {
                    bool done = false;
                    while (!done)
                    {
                        // The upper bound is exclusive, so types run 1..12; PexesoUnit shows them
                        // as sprites "p1" to "p12".
                        int random = Random.Range(1, 13);
                        if (!availableTypes.Contains(random))
                        {
                            availableTypes.Add(random);
                            done = true;
                        }
                    }
                }
            }
            int val = availableTypes[Random.Range(0, availableTypes.Count)];
            int sameTypeCount = 0;
            foreach (PexesoUnit unit in pexesos)
            {
                if (unit.Type == val)
                {
                    sameTypeCount++;
                }
            }
            // This type already has its two cards, so draw again.
            if (sameTypeCount >= 2)
            {
                return getType();
            }
            return val;
        }

        public void clickedOn(PexesoUnit u)
        {
            // Taps on face-up cards, or a third tap before the turn resets, are ignored.
            if (u.Revealed || _clicks >= 2)
            {
                return;
            }
            u.Revealed = true;
            SoundManager.GetInstance().Play("Click");
            _clicks++;
        }

        /// <summary>
        /// Same limits as clickedOn, but also requires isAITurn and plays no sound.
        /// </summary>
        public void clickedOnByAI(PexesoUnit u)
        {
            if (!isAITurn)
            {
                return;
            }
            if (u.Revealed || _clicks >= 2)
            {
                return;
            }
            u.Revealed = true;
            _clicks++;
        }

        #region controller
        /// <summary>
        /// Runs at Start and after each cleared board. In both cases the list is empty, so the new
        /// cards make up the whole board.
        /// </summary>
        void resetAll()
        {
            generateMap();
            _turn = 0;
            _animation = false;
            _timeLeft = 50;
        }
        #endregion
        protected override void Awake()
        {
            base.Awake();
            // Pairs found are counted in the addon score, and the game begins without the tap
            // prompt.
            addon.HasScore = true;
            addon.Started();

        }
        #region MonoBehaviour
        [UsedImplicitly]
        private void Start()
        {

            starttime = Time.realtimeSinceStartup;
            resetAll();
        }
        
        [UsedImplicitly]
        private void FixedUpdate()
        {
            
            // While the clock is between 0 and -1, the int cast still gives 0, so "0" is shown
            // until the display stops updating.
            _timeLeft -= Time.fixedDeltaTime;
            if ((int)_timeLeft >= 0)
            {
                Timer.text = "" + (int)(_timeLeft);
            }
            Timer.ForceBuild();
            // dialogue and dialogueSent together make the end-of-round branch run only once per
            // finished board.
            if (finished || _timeLeft <= 0)
            {
                if (dialogue == null)
                {
                    if (!dialogueSent)
                    {
                        ResetTimer();
                        // Trace: clearing 4×4 tests 4×6=24, which is not over 24, so play moves to
                        // 6×4. Clearing 6×4 tests 6×6=36, so the game ends. Running out of time
                        // ends the game at any size.
                        if (_timeLeft < 0 || width * (height+2) > 24)
                        {
                            dialogueSent = true;
                            bool isBest = false;
                            int sc = addon.Score;
                            // Higher is better. A stored 0 is always replaced, and the new value
                            // is saved through the HighScore setter.
                            if (sc > HighScore || HighScore == 0)
                            {
                                HighScore = sc;
                                isBest = true;
                            }
                            AnalyticsEvent evnt = new AnalyticsEvent("Games:Pexeso:Score", sc);
                            AutoSerializedAsset<AGAnalytics>.Asset.PushEvent(evnt);
                            // The score fills three slots. The last argument is true when time ran
                            // out before the board was cleared.
                            dialogue = Dialogue.NotifyPlayerWonMinigame(sc, sc, sc, HighScore, isBest, !finished);

                        }
                        else
                        {
                            // Grows the shorter side, giving 2×2 → 4×2 → 4×4 → 6×4.
                            if (width <= height)
                                width += 2;
                            else
                                height += 2;

                            resetAll();
                        }
                    }
                }
            }
            // The first revealed card is compared with each later revealed card. A match starts
            // removal; a mismatch starts the flip-back and stops the scan. This repeats every step
            // while cards stay revealed, but _animation makes the extra coroutines do nothing.
            PexesoUnit first;
            first = null;
            foreach (PexesoUnit pexeso in pexesos)
            {
                if (pexeso.Revealed)
                {
                    if (first == null)
                    {
                        first = pexeso;
                        continue;
                    }
                    if (pexeso.Type == first.Type)
                    {
                        StartCoroutine(removePexesos(pexeso, first));
                    }
                    else
                    {
                        StartCoroutine(hidePexesos(pexeso, first));
                        return;
                    }
                }
            }

        }

        #endregion

        #region generator
        void generateMap()
        {
            // Clears the type set so the new board draws a fresh one sized to the new grid.
            availableTypes = null;
            for (int a = 0; a < width; a++)
            {
                for (int b = 0; b < height; b++)
                {
                    generatePexesoUnit(a, b);
                }
            }
        }

        void generatePexesoUnit(int x, int y)
        {
            GameObject obj = (GameObject)Instantiate(prefab);
            obj.transform.parent = container;
            // Centres the grid on the container. With width 4 and step 0.1, x runs from -0.2 to
            // 0.1 (width/2 is integer division).
            obj.transform.localPosition = new Vector3((x * step) - ((width / 2) * step), (y * step) - ((height / 2) * step), -1);

            PexesoUnit controls = obj.GetComponent<PexesoUnit>();
            pexesos.Add(controls);
            // No type is set here; the unit asks getType for one in its own Start.
            obj.SetActive(true);
            controls.X = x;
            controls.Y = y;
        }
        #endregion

        #region gameRules
        void resetTurn()
        {
            _clicks = 0;
            _animation = false;
        }
        IEnumerator hidePexesos(PexesoUnit u1, PexesoUnit u2)
        {
            if (!_animation)
            {
                _animation = true;
                // The half-second pause lets the player see both faces before they flip back.
                yield return new WaitForSeconds(0.5f);

                u1.Revealed = false;
                u2.Revealed = false;
                resetTurn();
            }
        }
        IEnumerator removePexesos(PexesoUnit u1, PexesoUnit u2)
        {
            if (!_animation)
            {
                _animation = true;
                yield return new WaitForSeconds(0.5f);
                // Unity's null test also catches units that were already destroyed.
                if (u1 != null)
                {
                    pexesos.Remove(u1);
                    Destroy(u1.gameObject);
                }
                if (u2 != null)
                {
                    pexesos.Remove(u2);
                    Destroy(u2.gameObject);
                }
                // One point per removed pair.
                addon.Score++;
                SoundManager.GetInstance().Play("PexesoScore");
                resetTurn();
                resetTurn();
            }
        }
        #endregion
    }
}
