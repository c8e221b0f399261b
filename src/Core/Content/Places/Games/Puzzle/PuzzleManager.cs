/*
 * Drives the jigsaw minigame: picking and dragging pieces, detecting completion and giving the
 * reward. Awake shows only the time field and subscribes StartMinigame to the addon's
 * tap-to-start. StartMinigame restarts the clock and releases every piece. Update drags the held
 * piece while the mouse is down and calls CheckForFinish every frame. On completion it works out
 * coins and experience from the difficulty tier and elapsed seconds, keeps the lowest time as the
 * high score, and shows one result dialogue.
 */
using GaldaLin.Analytics;
using GaldaLin.Analytics.Implementation;
using Game.Code.Core.AppData;
using Game.Code.Core.UI.UIScripts;
using SoundEffects;
using UnityEngine;

namespace Game.Code.Core.Content.Places.Games.Puzzle
{
    public class PuzzleManager : Minigame
    {
        public PuzzleGeneratorScript _gen;
        /// <summary>
        /// The piece being dragged. It is cleared when the mouse is released or once the piece
        /// snaps into place.
        /// </summary>
        public PuzzleScript pick;
        public bool finished = false;
        private Dialogue _finishDialogue;
        /// <summary>
        /// Makes sure the reward and analytics event are produced only once.
        /// </summary>
        private bool _rewarded = false;
        private float _startTime;
        private bool _started = false;


        protected override void Awake()
        {
            base.Awake();
            addon.HasScore = false;
            addon.HasTime = true;
            addon.HasLives = false;
            addon.OnStart += StartMinigame;
        }

        [UsedImplicitly]
        private void Start()
        {
            // Set again by StartMinigame, so the scored time counts from the tap.
            _startTime = Time.realtimeSinceStartup;
            _gen.minigame = this;
        }
        [UsedImplicitly]
        private void Update()
        {
            if (!finished)
            {
                if (Input.GetMouseButton(0))
                {
                    if (pick == null)
                    {
                        // Among loose pieces under the cursor, keeps the one with the lowest world
                        // z.
                        for (int a = 0; a < _gen.map.Length; a++)
                        {
                            PuzzleScript script = _gen.map[a];
                            if (!script.InPosition)
                                if (script.hoverTest())
                                    if (pick != null)
                                    {
                                        // For example, a piece at z -4.003 replaces one at -4.001.
                                        if (pick.transform.position.z > script.transform.position.z)
                                            pick = script;
                                    }
                                    else
                                        pick = script;
                        }
                    }
                    else
                    {
                        if (!pick.InPosition)
                        {
                            // moveToCursor may snap the piece into place; the next frame then
                            // drops it.
                            pick.moveToCursor();
                        }
                        else
                        {
                            pick = null;
                        }
                    }
                }
                else
                {
                    pick = null;
                }
            }
            CheckForFinish();
            if (finished)
            {
                if (_finishDialogue == null)
                {

                    if (!_rewarded)
                    {
                        // Tier is difficulty minus 2, so difficulty 3 is tier 1. A tier outside
                        // 1..5 keeps 1 coin and 1 exp.
                        int tier = difficulty - 2;
                        // Whole seconds since start. Example: tier 2 finishing at 60 s is not
                        // under 50 but under 90, so it earns 20 coins and 20 exp.
                        int score = (int)Time.realtimeSinceStartup - (int)_startTime;
                        int coins = 1;
                        int exp = 1;
                        if (tier == 1)
                        {
                            exp = 20;
                            if (score < 30)
                                coins = 30;
                            else if (score < 50)
                                coins = 20;
                            else
                                coins = 10;
                        }
                        if (tier == 2)
                        {
                            exp = 20;
                            if (score < 50)
                                coins = 30;
                            else if (score < 90)
                                coins = 20;
                            else
                                coins = 10;
                        }
                        if (tier == 3)
                        {
                            exp = 25;
                            if (score < 70)
                                coins = 30;
                            else if (score < 110)
                                coins = 20;
                            else
                                coins = 10;
                        }
                        if (tier == 4)
                        {
                            exp = 25;
                            if (score < 120)
                                coins = 40;
                            else if (score < 200)
                                coins = 30;
                            else
                                coins = 15;
                        }
                        if (tier == 5)
                        {
                            exp = 30;
                            if (score < 120)
                                coins = 40;
                            else if (score < 200)
                                coins = 30;
                            else
                                coins = 15;
                        }
                        bool isBest = false;
                        // Lower time is better and ties count as best. A stored 0 (no record yet)
                        // is always replaced.
                        if (score <= HighScore || HighScore == 0)
                        {
                            HighScore = score;
                            isBest = true;
                        }

                        AnalyticsEvent evnt = new AnalyticsEvent("Games:Puzzle:" + tier + ":Score", score);
                        AutoSerializedAsset<AGAnalytics>.Asset.PushEvent(evnt);

                        _finishDialogue = Dialogue.NotifyPlayerWonMinigame(exp, coins, score, HighScore, isBest);
                        _rewarded = true;
                    }
                }
            }
            else
            {
                if (_started)
                {
                    // The clock display runs only after the tap, while the puzzle is unfinished.
                    addon.Time = Time.realtimeSinceStartup - _startTime;
                }
            }
        }
        /// <summary>
        /// Counts pieces in place. Finishing needs every map entry to be non-null and in position.
        /// </summary>
        private void CheckForFinish()
        {
            int pieces = 0;
            for (int a = 0; a < _gen.map.Length; a++)
            {
                PuzzleScript script = _gen.map[a];
                if (script != null)
                {
                    pieces += script.InPosition ? 1 : 0;
                }
            }
            if (pieces == _gen.map.Length)
            {
                finished = true;
            }
        }

        /// <summary>
        /// Called through the addon's OnStart when the start panel is tapped.
        /// </summary>
        public void StartMinigame()
        {
            _started = true;
            _startTime = Time.realtimeSinceStartup;
            addon.Started();
            foreach (PuzzleScript script in _gen.map)
            {
                script.StartScript();
            }
        }
    }
}
