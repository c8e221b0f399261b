/*
 * Runs the egg-catching round. Start turns on score only and hooks StartMinigame to the addon's
 * start event. While the round runs, Update drops eggs on a timer, and FallingEgg instances report
 * catches and misses back. The first miss ends the round, updates the high score and opens the
 * reward dialogue.
 */
using System;
using UnityEngine;
using Game.Code.Core.UI.UIScripts;
using GaldaLin.Analytics;
using GaldaLin.Analytics.Implementation;
using Game.Code.Core.Content.Places.Games;

namespace Game.Code.Core.Content.Places.Games.EggCatching
{
    public class EggCatchingMinigame : Minigame
    {
        public Collider basket;
        public GameObject _droppedEggPrefab;
        
        private bool _started = false;
        
        private float _DropEggDelay = 1f;
        
        [UsedImplicitly]
        void Start ()
        {
            addon.HasScore = true;
            addon.HasLives = false;
            addon.HasTime = false;
            addon.OnStart += StartMinigame;
        }

        [UsedImplicitly]
        void Update ()
        {
            if(_started)
            {
                // The countdown drains faster as the score grows. With difficulty 3 the delay is
                // 7, and at score 14 it drains 7 per second, so about one egg falls each second.
                _DropEggDelay -= Time.deltaTime * (5 + addon.Score/7f);
                if(_DropEggDelay <= 0){
                    DropAnEgg();
                }
            }
        }
        
        public void StartMinigame()
        {
            _started = true;
            addon.Started();
        }
        
        public void ReportCaughtEgg()
        {
            addon.Score++;
            SoundEffects.SoundManager.GetInstance().Play("CatchScore");
        }

        public void ReportUncaughtEgg()
        {
            // Guarded by _started so only the first miss ends the round; later eggs hitting the
            // ground report nothing.
            if (_started)
            {
                ResetTimer();
                _started = false;
                bool record = false;
                
                if(addon.Score > HighScore)
                {
                    HighScore = addon.Score;
                    record = true;
                }
                
                AnalyticsEvent _event = new AnalyticsEvent("Games:CatchEgg:Score", addon.Score);
                AGAnalytics.Asset.PushEvent(_event);
                
                // Rewards come from the score by integer division: a score of 16 gives 5 and 3.
                Dialogue.NotifyPlayerWonMinigame(addon.Score / 3, addon.Score / 5, addon.Score, HighScore, record, true);
            }
        }
        
        public void DropAnEgg()
        {
            GameObject egg = (GameObject)Instantiate(_droppedEggPrefab);
            egg.transform.position = new Vector3(0, 3, 0);
            // Spawns at a random horizontal point between 10% and 90% of the camera viewport,
            // offset 3 units up.
            egg.transform.position += Camera.main.ViewportToWorldPoint(new Vector2(UnityEngine.Random.Range(.1f, .9f), 0));
            egg.SetActive(true);
            // Lower drag means a faster fall. Difficulty 2 and score 7 give 10 - 6 - 1 = 3, and
            // the clamp keeps the result between 0 and 10.
            egg.rigidbody.drag = Mathf.Clamp(10 - (difficulty*3) - addon.Score/7f,0, 10);
            egg.transform.parent = this.transform;
            _DropEggDelay = (10 - difficulty);
        }
    }
}
