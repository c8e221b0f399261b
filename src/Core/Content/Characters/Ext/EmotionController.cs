/*
 * Drives an egg character's face and body animations from its state flags and from pointer input.
 * FixedUpdate rolls random chances each physics step to blink and to either sleep or wake and run
 * a mood. Each mood method picks one of three mouth Animations through ActiveMouth and blends
 * clips on the mouth, body and eyes. Update eases the eye Ball and pupil scales, with drugTime
 * counting down through three stages. tk2dUIItem events set Steklenie and MouthIsOpened, and those
 * two flags gate the laughing and mouth idles.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Code.Core.Content.Characters;
using Game.Code.Core.Content.Places;
using SoundEffects;
using UnityEngine;

namespace Game.Code.Core.Content.Characters.Ext
{
    public class EmotionController : MonoBehaviour
    {
        /// <summary>
        /// Chance per FixedUpdate of a blink, in thousandths: with 5, Random.Range(0, 1000) must
        /// exceed 995, which four of its 1000 values do.
        /// </summary>
        public int BlinkRate = 5;

        public Egg Egg;

        public Animation EyeLeft;
        public Animation EyeRight;
        public Animation Body;

        public Animation MouthSmile;
        public Animation MouthNeutral;
        public Animation MouthSad;

        /// <summary>
        /// The one mouth currently shown, set only through ActiveMouth and used by OpenMouth,
        /// CloseMouth, Eat and Sleep; it is null until the first mood call.
        /// </summary>
        private Animation _activeMouth;

        private GameObject zrenickaLeft;
        private GameObject zrenickaRight;

        /// <summary>
        /// Seconds of drug effect left, raised by Drug and counted down in Update; above 8, from 4
        /// to 8, and below 4 give three different eye behaviours.
        /// </summary>
        public float drugTime;

        /// <summary>
        /// Set by Sleep and cleared by WakeUp; while it is true, Blink does nothing and FixedUpdate
        /// rolls no blinks.
        /// </summary>
        public bool Sleeping;
        /// <summary>
        /// While true, the mood methods skip their mouth idle blends; OnDown and OnUp set it
        /// directly without animating.
        /// </summary>
        public bool MouthIsOpened;

        /// <summary>
        /// Clipped sprites whose ClipRect y is set to 0 by repeated Sleep calls and back to 1 by
        /// WakeUp.
        /// </summary>
        public List<tk2dClippedSprite> blinkers;

        private Vector3 lastMousePos;

        private float lastClick;
        /// <summary>
        /// True between OnDown and OnUp, and OnClick also clears it; while set, FixedUpdate turns
        /// pointer movement into laughing.
        /// </summary>
        private bool Steklenie;
        /// <summary>
        /// Lazily finds the SubBall child under EyeLeft's Ball and caches it; Update scales both
        /// this object and its parent Ball.
        /// </summary>
        public GameObject ZrenickaLeft
        {
            get
            {
                if (zrenickaLeft == null)
                    zrenickaLeft = EyeLeft.transform.FindChild("Ball").FindChild("SubBall").gameObject;
                return zrenickaLeft;
            }
        }

        public GameObject ZrenickaRight
        {
            get
            {
                // Null while the right eye is inactive, which is why every use in Update is
                // null-checked.
                if (!EyeRight.gameObject.activeSelf)
                    return null;
                if (zrenickaRight == null)
                    zrenickaRight = EyeRight.transform.FindChild("Ball").FindChild("SubBall").gameObject;
                return zrenickaRight;
            }
        }


        // Update is called once per frame
        void Update()
        {
            // Example: with drugTime 10, the first branch blinks every frame, eases the Ball
            // toward half size and has a 3 in 80 chance per frame to switch mouths; after 2
            // counted seconds it moves to the 4–8 branch, which eases the Ball back to full size.
            if (drugTime > 0)
            {
                if (drugTime > 8)
                {
                    Blink();
                    // Lerp with the frame time as its factor covers a fraction of the remaining
                    // gap each frame, so the scale approaches its target gradually rather than in
                    // a fixed time.
                    ZrenickaLeft.transform.parent.localScale = Vector3.Lerp(ZrenickaLeft.transform.parent.localScale, Vector3.one * 0.5f, Timer.unscaledDeltaTime);
                    if (ZrenickaRight != null)
                        ZrenickaRight.transform.parent.localScale = Vector3.Lerp(ZrenickaRight.transform.parent.localScale, Vector3.one * 0.5f, Timer.unscaledDeltaTime);
                    switch (Random.Range(0, 80))
                    {
                        case 0:
                            ActiveMouth(MouthSmile);
                            break;
                        case 1:
                            ActiveMouth(MouthSad);
                            break;
                        case 2:
                            ActiveMouth(MouthNeutral);
                            break;
                    }
                }
                else if(drugTime > 4)
                {
                    ZrenickaLeft.transform.parent.localScale = Vector3.Lerp(ZrenickaLeft.transform.parent.localScale, Vector3.one, Timer.unscaledDeltaTime);
                    if (ZrenickaRight != null)
                        ZrenickaRight.transform.parent.localScale = Vector3.Lerp(ZrenickaRight.transform.parent.localScale, Vector3.one, Timer.unscaledDeltaTime);
                }
                    
                ZrenickaLeft.transform.localScale = Vector3.Lerp(ZrenickaLeft.transform.localScale, Vector3.one * 1.4f, Timer.unscaledDeltaTime);
                if (ZrenickaRight != null)
                    ZrenickaRight.transform.localScale = Vector3.Lerp(ZrenickaRight.transform.localScale, Vector3.one * 1.4f, Timer.unscaledDeltaTime);

                drugTime -= Timer.unscaledDeltaTime;
            }
            else
            {
                // Without the drug, the pupil eases back to 1 and the Ball to 0.85.
                ZrenickaLeft.transform.localScale = Vector3.Lerp(ZrenickaLeft.transform.localScale, Vector3.one, Timer.unscaledDeltaTime);
                if (ZrenickaRight != null)
                    ZrenickaRight.transform.localScale = Vector3.Lerp(ZrenickaRight.transform.localScale, Vector3.one, Timer.unscaledDeltaTime);

                ZrenickaLeft.transform.parent.localScale = Vector3.Lerp(ZrenickaLeft.transform.parent.localScale, Vector3.one * 0.85f, Timer.unscaledDeltaTime);
                if (ZrenickaRight != null)
                    ZrenickaRight.transform.parent.localScale = Vector3.Lerp(ZrenickaRight.transform.parent.localScale, Vector3.one * 0.85f, Timer.unscaledDeltaTime);
            }
        }

        /// <summary>
        /// Picks one mood by priority: ill, then hungry, then sad, falling back to happy. It then
        /// adds a random body idle on top.
        /// </summary>
        public void DoSomething()
        {
            if (Egg.isIll)
            {
                Ill();
            }
            else if (Egg.isHungry)
            {
                Hungry();
            }
            else if (Egg.isSad)
            {
                Bored();
            }
            else
            {
                Happy();
            }
            RandomIdle();
        }




        void FixedUpdate()
        {
            // This runs only after the pointer has moved more than 0.01 pixels since the last
            // laugh step; the early return skips the blink and mood rolls for that step.
            if(Steklenie && Vector3.Distance(lastMousePos, Input.mousePosition) > 0.01f)
            {
                lastMousePos = Input.mousePosition;
                if (!Body.IsPlaying("ShortLaugh"))
                    Body.Blend("ShortLaugh", 1);
                RandomHappyMouthAnim();
                return;
            }
            if(Random.Range(0, 1000) > 1000 - BlinkRate && !Sleeping)
            {
                Blink();
            }
            // Random.Range(0, 500) > 485 holds for 14 of 500 values, about 2.8% per step; the
            // Egg's sleep flag then chooses between a sleep step and waking plus a mood.
            if (Random.Range(0, 500) > 485)
            {
                if (Egg.isSleeping)
                {
                    Sleep();
                }
                else
                {
                    WakeUp();
                    DoSomething();
                }

            }

        }

        public void RandomIdle()
        {
            // Values 3 and 4 fall to default, so Idle has a 2 in 5 chance and Kivani and Jump 1 in
            // 5 each; case 2 starts no body clip.
            switch (Random.Range(0, 5))
            {
                case 0:
                    
                    Body.Blend("Kivani", 1);
                    break;
                case 1:
                    
                    Body.Blend("Jump", 1);
                    break;
                case 2:
                    Random.Range(0, 3);
                    break;
                default:
                    
                    Body.Blend("Idle", 1);
                    break;
            }
        }

        public void Bored()
        {
            ActiveMouth(MouthNeutral);
            // The mouth idles play only while the mouth is closed. About 29 in 100 calls add Idle2
            // or Idle2-1, and 6 in 100 pick Idle3 with the Bored sound instead of Idle.
            if (!MouthIsOpened)
            {
                if (Random.Range(0, 100) > 70)
                {
                    if (Random.Range(0, 100) > 50)
                    {
                        MouthNeutral.Blend("Idle2", 0.5f, 1f);
                    }
                    else
                    {
                        MouthNeutral.Blend("Idle2-1", 0.5f, 1f);
                    }
                }
                if (Random.Range(0, 100) > 5)
                {
                    MouthNeutral.Blend("Idle", 0.5f, 1f);

                }
                else
                {
                    MouthNeutral.Blend("Idle3", 1f, 0.1f);
                    SoundManager.GetInstance().Play("Bored");
                }
            }

            switch (Random.Range(0, 3))
            {
                case 0:
                    Body.Blend("Bored", 5, 1f);
                    break;
                case 1:
                    Body.Blend("Bored2", 5, 1f);
                    break;
                default:
                    Body.Blend("Idle", 1f, 1f);
                    break;
            }
            EyeLeft.Blend("Bored", 1f, 1f);
            EyeRight.Blend("Bored", 1f, 1f);
        }

        public void Sleep()
        {
            // On the first call only, it stops the eyes and any active mouth and starts the sleep
            // clips; the coroutines then stop the eyes after 0.175 s and the body after 5 s.
            if (!Sleeping)
            {
                Sleeping = true;
                SoundManager.GetInstance().Play("Yawn");
                if (_activeMouth != null)
                {
                    _activeMouth.Stop();
                    _activeMouth.Blend("Close");
                }
                EyeLeft.Stop();
                EyeRight.Stop();
                Body.Blend("Sleep", 1, 2);
                Body.Blend("SleepTwitch");
                Body.Blend("Idle", 0.01f, 2);
                EyeLeft.Blend("Blink");
                EyeRight.Blend("Blink");
                Body.Blend("SleepTwitch", 1);
                Body.Blend("SleepTwitch2", 1);
                
                StartCoroutine(FreezeAnimation(Body, false, 5));
                StartCoroutine(FreezeAnimation(EyeLeft, false, 0.175f));
                StartCoroutine(FreezeAnimation(EyeRight, false, 0.175f));
            }
            else
            {
                // Later calls while asleep only reset the blinkers and play a twitch, or one time
                // in three the Sleep sound.
                foreach (var blinker in blinkers)
                {
                    var r = new Rect(blinker.ClipRect);
                    r.y = 0;
                    blinker.ClipRect = r;
                    blinker.ForceBuild();
                }
                switch (Random.Range(0, 3))
                {
                    case 0:
                        Body.Blend("SleepTwitch");
                        break;
                    case 1:
                        Body.Blend("SleepTwitch2");
                        break;
                    default:
                        SoundManager.GetInstance().Play("Sleep");
                        break;
                }
            }
        }

        public void WakeUp()
        {
            if (Sleeping)
            {
                foreach (var blinker in blinkers)
                {
                    var r = new Rect(blinker.ClipRect);
                    r.y = 1;
                    blinker.ClipRect = r;
                    blinker.ForceBuild();
                }
                ActiveMouth(MouthNeutral);
                Sleeping = false;
                Body.Blend("Idle", 0, 2);
                Body.Blend("WakeUp", 1, 0.3f);
                EyeLeft.Blend("Blink");
                EyeRight.Blend("Blink");
                Body.Stop("SleepTwitch");
                Body.Stop("SleepTwitch2");
                // After waking, the mouth opens for 0.5 to 1.5 s and is closed again by the
                // OpenMouthForTime coroutine.
                StartCoroutine(OpenMouthForTime(Random.Range(0.5f, 1.5f)));
            }
        }

        public void Blink()
        {
            if (!Sleeping)
            {
                EyeLeft.Play("Blink");
                EyeRight.Play("Blink");
            }
        }

        /// <summary>
        /// The happy eye clips are skipped for an item named Alien; each branch of the final switch
        /// has a 1 in 3 chance.
        /// </summary>
        public void Happy()
        {
            ActiveMouth(MouthSmile);

            RandomHappyMouthAnim();

            Body.Blend("Happy");
            if (Random.Range(0, 100) > 50 && !Egg.ItemName.Equals("Alien"))
            {
                EyeLeft.Blend("happy", 0.1f);
                EyeRight.Blend("happy", 0.1f);
            }

            switch (Random.Range(0, 3))
            {
                case 0:
                    if (!Egg.ItemName.Equals("Alien"))
                    {
                        EyeLeft.CrossFadeQueued("happy", 0.5f);
                        EyeRight.CrossFadeQueued("happy", 0.5f);
                    }
                    break;
                case 1:
                    Body.Blend("Happy2");
                    break;
                default:
                    EyeLeft.CrossFadeQueued("Idle", 0.5f);
                    EyeRight.CrossFadeQueued("Idle", 0.5f);
                    break;
            }
        }

        void RandomHappyMouthAnim()
        {
            if (!MouthIsOpened)
            {

                // About 9 in 100 calls first blend Idle or Idle2; every call then blends Idle3 on
                // 49 of 100 rolls and Idle4 otherwise.
                if (Random.Range(0, 100) > 90)
                {
                    if (Random.Range(0, 100) > 50)
                    {
                        MouthSmile.Blend("Idle");
                    }
                    else
                    {
                        MouthSmile.Blend("Idle2");
                    }
                }
                if (Random.Range(0, 100) > 50)
                {
                    MouthSmile.Blend("Idle3");
                }
                else
                {
                    MouthSmile.Blend("Idle4");
                }
            }
        }

        public void Hungry()
        {
            ActiveMouth(MouthSad);
            if (!MouthIsOpened)
            {
                // Idle3 plays only on 11 of 100 rolls (values 0 to 10), otherwise Idle2 or Idle;
                // separately, 10 in 100 calls open the mouth for 0.5 to 1.5 s.
                if (Random.Range(0, 100) > 10)
                {
                    if (Random.Range(0, 100) > 50)
                    {
                        MouthSad.Blend("Idle2", 0.5f);
                    }
                    else
                    {
                        MouthSad.Blend("Idle", 0.5f);
                    }
                }
                else
                {
                    MouthSad.Blend("Idle3", 0.5f);
                }
            }
            if (Random.Range(0, 100) < 10 && !MouthIsOpened)
            {
                StartCoroutine(OpenMouthForTime(Random.Range(0.5f, 1.5f)));
            }
        }

        public void Sad()
        {
            ActiveMouth(MouthSad);
            
        }

        public void Ill()
        {
            ActiveMouth(MouthSad);
            if (!MouthIsOpened)
            {
                
                // Two independent rolls: Idle may blend in, and then either Idle2 or Idle3; 5 in
                // 100 calls open the mouth for 1.5 to 2.5 s.
                if (Random.Range(0, 100) > 50)
                {
                    MouthSad.Blend("Idle", 0.5f);
                }
                if (Random.Range(0, 100) > 50)
                {
                    MouthSad.Blend("Idle2", 0.5f);
                }
                else
                {
                    MouthSad.Blend("Idle3", 0.5f);
                }
            }
            Body.Blend("Ill");
            if (Random.Range(0, 100) < 5 && !MouthIsOpened)
            {
                StartCoroutine(OpenMouthForTime(Random.Range(1.5f, 2.5f)));
            }
        }

        /// <summary>
        /// Relies on ActiveMouth having set _activeMouth; the crossfade plays only on a change from
        /// closed to open, but the flag is set either way.
        /// </summary>
        public void OpenMouth()
        {
            if (!MouthIsOpened)
            {
                _activeMouth.CrossFade("Open");

                
            }
            MouthIsOpened = true;
        }

        public void CloseMouth()
        {
            if (MouthIsOpened)
            {
                _activeMouth.CrossFade("Close");
            }
            MouthIsOpened = false;
        }

        public void Eat()
        {
            _activeMouth.CrossFade("Eat");
            
            MouthIsOpened = false;
        }

        /// <summary>
        /// Each dose adds 4 seconds. For example, three doses from zero give 12, so the strongest
        /// stage lasts until the count falls to 8.
        /// </summary>
        public void Drug()
        {
            drugTime += 4f;
        }

        private IEnumerator OpenMouthForTime(float time)
        {
            OpenMouth();
            yield return new WaitForSeconds(time);
            CloseMouth();
        }

        /// <summary>
        /// Switches only when the target differs: it hides all three mouth objects and then shows
        /// the chosen one, so one mouth is active afterwards.
        /// </summary>
        void ActiveMouth(Animation mouth)
        {
            if (_activeMouth != mouth)
            {
                _activeMouth = mouth;
                MouthNeutral.gameObject.SetActive(false);
                MouthSad.gameObject.SetActive(false);
                MouthSmile.gameObject.SetActive(false);
                mouth.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Waits the given number of seconds, then stops every clip on anim when val is false.
        /// </summary>
        IEnumerator FreezeAnimation(Animation anim, bool val, float time)
        {
            yield return new WaitForSeconds(time);
            if (val)
            {
            }
            else
            {
                anim.Stop();
            }
        }

        void Start()
        {
            // Needs a tk2dUIItem on the same object; its click, down and up events drive the touch
            // reactions below.
            GetComponent<tk2dUIItem>().OnClick += OnClick;
            GetComponent<tk2dUIItem>().OnDown += OnDown;
            GetComponent<tk2dUIItem>().OnUp += OnUp;
		}

		void OnClick()
        {
            var currentPlace = ContentHandler.Instance.CurrentPlace;
            if (currentPlace.type == Place.PlaceType.Home)
                currentPlace.lightOn = true;

            Steklenie = false;
            // A click within 0.7 s of the last recorded happy click zeroes the other body clips
            // and plays Jump. lastClick moves only on the single-click path when the egg is not
            // sad. For example, clicks at 0.0 s and 0.5 s jump, but a third at 1.0 s is 1.0 s
            // after the recorded click and counts as a single click again.
            if (Time.realtimeSinceStartup - lastClick < 0.7f)
            {
                Body.Blend("Happy",0,0.1f);
                Body.Blend("Happy2", 0, 0.1f);
                Body.Blend("Idle", 0, 0.1f);
                Body.Blend("Kivani",0, 0.1f);
                Body.Blend("Jump",1, 0.1f);

            }
            else
            {
                if (!Egg.isSad)
                {
                    Happy();
                    Body.Blend("HappyOnClick");
                    MouthSmile.Blend("Idle2",1,0.05f);
                    lastClick = Time.realtimeSinceStartup;
                }
            }
        }

        void OnDown()
        {
            // Holding the pointer marks the mouth open, which blocks the mouth idle blends, and
            // enables laughing on movement in FixedUpdate.
            Steklenie = true;
            MouthIsOpened = true;
        }

        void OnUp()
        {
            Steklenie = false;
            MouthIsOpened = false;
        }
    }
}
