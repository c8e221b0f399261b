/*
 * Runs the flappy-egg round. Awake links the bird and hooks OnClick to the addon's start event.
 * The first OnClick enables bird physics and spawns the first pipes, and every click while flying
 * gives the bird an upward burst. Pipes call AddScore as they pass. The first time isFlying is set
 * to false, the round is marked finished and Finish pays out after one second.
 */
using System;
using System.Collections;
using Game.Code.Core.UI.UIScripts;
using UnityEngine;
using GaldaLin.Analytics;
using GaldaLin.Analytics.Implementation;
using Game.Code.Core.AppData;
using Game.Code.Core.Content.Characters.Ext;

namespace Game.Code.Core.Content.Places.Games.FlappyEgg
{
    public class FlappyEggMinigame : Minigame 
    {
        public FlappyBirdType Type;

        public FlappyPipe PrefabBot;
        public FlappyPipe PrefabTop;
        
        [SerializeField]private FlappyBird _bird;
        
        [SerializeField]private float _forceToAdd;
        private bool _isFlying = false;
        
        private bool _hasFinished = false;
        
        private int ignoreScore = 2;

        private Dialogue _dialogue;
        
        
        private bool _hasBeenInicialized;
        
        public FlappyBird Bird { get { return _bird; } set { _bird = value; } }
        /// <summary>
        /// Setting this to false ends the round only once, because _hasFinished stops later
        /// collisions or the off-screen check from paying out again.
        /// </summary>
        public bool isFlying {get{return _isFlying;} set{ _isFlying = value; 
                if(!_isFlying && !_hasFinished){
                    _hasFinished = true;
                    MonoSingleton<PlayerData>.GetInstance().CurrentEgg.GetComponent<EmotionController>().DoSomething();
                    StartCoroutine(Finish(addon.Score));
                }
            } }
         
        protected override void Awake()
        {
            base.Awake();
            _bird.minigame = this;
            addon.HasScore = true;
            addon.HasLives = false;
            addon.HasTime = false;
            addon.OnStart += OnClick;
        }   
        
        private void OnClick()
        {
            addon.Started();
            if(_hasFinished == false){
                if(_hasBeenInicialized == false)
                {
                    this._bird.rigidbody.isKinematic = false;
                    // Writes the field directly, so the setter's finish logic is not run.
                    _isFlying = true;
                    _hasBeenInicialized = true;
                    if(PrefabBot != null){
                        GameObject pipe = (GameObject)Instantiate(PrefabBot.gameObject);
                        // The first bottom clone is marked as already cloned, which leaves the top
                        // clone as the one that spawns the next pipes.
                        pipe.GetComponent<FlappyPipe>().hasBeenCloned = true;
                        pipe.transform.parent = PrefabBot.transform.parent;
                        pipe.SetActive(true);
                        
                    }
                    if(PrefabTop != null){
                        GameObject pipe = (GameObject)Instantiate(PrefabTop.gameObject);
                        // The top pipe is placed under the bottom prefab's parent, so PrefabBot is
                        // read here as well.
                        pipe.transform.parent = PrefabBot.transform.parent;
                        pipe.SetActive(true);
                        
                    }
                }
                if(_isFlying == true)
                {  
                    
                    _bird.addBurst(_forceToAdd);
                    SoundEffects.SoundManager.GetInstance().Play("Click");
                }
            }
        }
        
        public void AddScore(int i)
        {
            // The first two calls are discarded, so scoring starts with the third report.
            if(ignoreScore != 0)
            {
                ignoreScore--;
            }
            else
            {
                if(_hasFinished == false)
                {
                    addon.Score += i;
                }
            }
        }
        
        public void RemoveScore(int i)
        {
            if(_hasFinished == false){
                addon.Score -= i;
            }
        }

        private IEnumerator Finish(int finalScore)
        {
            yield return new WaitForSeconds(1);

            // Fun and coin rewards both equal the final score.
            int coinReward = finalScore;
            int funReward = finalScore;
            bool record = false;
                
            if(finalScore > HighScore){
                HighScore = (finalScore);
                record = true;
            }
                
            
            
            AnalyticsEvent _event = new AnalyticsEvent("Games:Flappy:Score", finalScore);
            AGAnalytics.Asset.PushEvent(_event);
            
            _dialogue = Dialogue.NotifyPlayerWonMinigame(funReward, coinReward, finalScore, HighScore, record, true);
        }
        
        
        /// <summary>
        /// Classic and Wild select the collision and pipe-spawning branches in FlappyBird and
        /// FlappyPipe, and FreeStyle matches neither of those branches.
        /// </summary>
        public enum FlappyBirdType{
            Classic = 0,
            Wild,
            FreeStyle,
        }
    }
}
