/*
 * Bathroom place where a shower toggle and a draggable soap clean the current egg. Each fixed tick
 * copies the shower state to the water sprite, the blue bubbles and the water sound. Purple
 * bubbles start when the soap is within 0.7 units of the egg, and the egg's Dirt drops by 0.5
 * while both bubble systems play. The sounds are fetched in Start, and FixedUpdate relies on them.
 */
using Game.Code.Core.AppData;
using SoundEffects;
using UnityEngine;

namespace Game.Code.Core.Content.Places.Bathroom {
    public class Bathroom : Place {
        [SerializeField]
        private SpriteRenderer   Water;

        [SerializeField]
        private SpriteRenderer   Flood;

        [SerializeField]
        private SpriteRenderer   Soap;

        [SerializeField]
        private ParticleSystem   BluebubbleSystem;

        [SerializeField]
        private ParticleSystem   purpureBubbleSystem;

        private Sound           SoapSound;
        private Sound           WaterSound;

        public bool              ShowerOn = false;

        private void Start() {
            WaterSound = SoundManager.GetInstance().GetSound ("Water");
            SoapSound  = SoundManager.GetInstance().GetSound ("Soap");
        }

        private void OnDestroy() {
            // Any exception here is swallowed, so teardown continues even if Start never fetched
            // the sounds.
            try {
                WaterSound.isPlaying = false;
                SoapSound.isPlaying  = false;
            } catch (System.Exception) {

            }
        }

        private void FixedUpdate() {
            WaterSound.isPlaying = ShowerOn;
            // The soap sound follows the purple bubble system, so pausing or stopping the bubbles
            // below silences it on the next tick.
            SoapSound.isPlaying = purpureBubbleSystem.isPlaying;


            if (ShowerOn) {
                if (!Water.gameObject.activeSelf) {
                    Water.gameObject.SetActive (true);
                }

                // A new random alpha between 0.75 and 1 on every tick makes the water flicker.
                Water.color = new Color (1, 1, 1, Random.Range (0.75f, 1));

                if (!BluebubbleSystem.isPlaying) {
                    BluebubbleSystem.Play ();
                }
            } else {
                if (Water.gameObject.activeSelf) {
                    Water.gameObject.SetActive (false);
                }

                if (BluebubbleSystem.isPlaying) {
                    BluebubbleSystem.Stop ();
                }
            }

            if (Vector2.Distance (this.Soap.transform.position, PlayerData.Instance.CurrentEgg.transform.position) < 0.7f) {
                if (!purpureBubbleSystem.isPlaying) {
                    purpureBubbleSystem.Play ();
                }
            } else {
                // Away from the egg with the shower on, the bubbles stop, and a paused system is
                // resumed before it is stopped. With the shower off they are paused instead, which
                // freezes them in place.
                if (ShowerOn) {
                    if (purpureBubbleSystem.isPaused) {
                        purpureBubbleSystem.Play ();
                    }

                    purpureBubbleSystem.Stop ();
                } else {
                    purpureBubbleSystem.Pause ();
                }
            }

            if (BluebubbleSystem.isPlaying && purpureBubbleSystem.isPlaying) {
                // Applied once per fixed tick and not scaled by time, so the cleaning rate follows
                // the fixed timestep.
                PlayerData.Instance.CurrentEgg.Dirt -= 0.5f;
            }
        }

        private void OnShowerClick() {
            ShowerOn = !ShowerOn;

            if (ShowerOn) {
                // Flood grows to full scale over 2 when the shower turns on and shrinks to zero
                // when it turns off. Each callback checks ShowerOn, so an ease left over from an
                // earlier toggle stops writing once the state flips.
                Ease.Instance.Vector3 (Flood.transform.localScale, Vector3.one, 2, EaseType.InOut, val => {
                    if (Flood != null && ShowerOn) {
                        Flood.transform.localScale = val;
                    }
                }, () => {
                }, false).Start ();
            } else {
                Ease.Instance.Vector3 (Flood.transform.localScale, Vector3.zero, 2, EaseType.InOut, val => {
                    if (Flood != null && !ShowerOn) {
                        Flood.transform.localScale = val;
                    }
                }, () => {
                }, false).Start ();
            }
        }
    }
}
