/*
 * Album place that holds the creature slots registered by InAlbumCreature, hides the album and
 * photo buttons while it exists, and can scroll to and highlight one creature. The list is created
 * in Awake so that it exists before the slots add themselves in their Start.
 */
using System.Collections.Generic;
using Game.Code.Core.AppData;
using Game.Code.Core.Content.Characters;
using Game.Code.Core.Content.Currencies;
using Game.Code.Core.UI.UIScripts.Atlas;
using Independent;
using UnityEngine;

namespace Game.Code.Core.Content.Places.Album {
    public sealed class Album : Place {
        public List <InAlbumCreature> Creatures;
        public ParticleSystem hatchEffect;

        [SerializeField]
        private Transform Slider;

        private void Awake() {
            Creatures = new List <InAlbumCreature>();
        }

        private void Start() {
            // Both steps are deferred through CoroutineInstance. Either button may be absent, so
            // each is checked with IsNull first.
            new CoroutineInstance (() => {
                if (!MonoSingleton <OpenAlbumButton>.IsNull) {
                    MonoSingleton <OpenAlbumButton>.Instance.gameObject.SetActive (false);
                }

                if (!MonoSingleton <TakePhotoButton>.IsNull) {
                    MonoSingleton <TakePhotoButton>.Instance.gameObject.SetActive (false);
                }
            }, 0.1f).Start();
        }

        private void OnDestroy() {
            // Mirrors Start: the buttons become active again after the album is destroyed.
            new CoroutineInstance (() => {
                if (!MonoSingleton <OpenAlbumButton>.IsNull) {
                    MonoSingleton <OpenAlbumButton>.Instance.gameObject.SetActive (true);
                }

                if (!MonoSingleton <TakePhotoButton>.IsNull) {
                    MonoSingleton <TakePhotoButton>.Instance.gameObject.SetActive (true);
                }
            }, 0.1f).Start();
        }

        /// <summary>
        /// Sets the slider's world x to the negative of the matching slot's world x and moves the
        /// hatch effect onto that slot, slightly in front (local z -0.1). A second deferred call
        /// with 2 turns the effect off again. Every slot with the id is handled, so with duplicate
        /// ids the last one keeps the effect.
        /// </summary>
        internal void ZoomOn(int creatureId) {
            foreach (var albumCreature in Creatures) {
                if ( albumCreature.Creature.getId() == creatureId ) {
                    Slider.position = new Vector3 (-albumCreature.transform.position.x, Slider.position.y, Slider.position.z);
                    hatchEffect.transform.parent = albumCreature.transform;
                    hatchEffect.transform.localPosition = new Vector3 (0, 0, -0.1f);
                    hatchEffect.gameObject.SetActive (true);
                    new CoroutineInstance (() => hatchEffect.gameObject.SetActive (false), 2).Start ();
                }
            }
        }
    }
}
