/*
 * A persistent singleton that loads eggs, creatures and places from prefab paths built from an id
 * or a name. Eggs and creatures are cached by id under _dataCache; eggs are handed out as copies,
 * creatures as the cached object itself. LoadPlace swaps places at once. LoadPlaceWithTranslation
 * runs a coroutine that plays _placeTranslation, freezes it halfway while the place is swapped,
 * and then lets it finish, with _waitForTranslation keeping transitions from overlapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Code.Core.Content.Characters;
using Game.Code.Core.Content.Places;
using Game.Code.Core.UI;
using UnityEngine;

namespace Game.Code.Core.Content
{
    public class ContentHandler : MonoSingletonPersistent<ContentHandler>
    {
        [SerializeField]
        private Transform _dataCache;
        [SerializeField]
        private Place _currentPlace;
        [SerializeField]
        private GameObject _placeTranslation;

        /// <summary>
        /// Set while a transition runs so that overlapping calls do not swap places together;
        /// cleared after the clip ends or when the prefab is missing.
        /// </summary>
        private bool _waitForTranslation;

        /// <summary>
        /// Keyed by id, each entry holding the first object loaded for that id, parked under
        /// _dataCache at x = -100.
        /// </summary>
        private readonly Dictionary<int, Egg> _eggs = new Dictionary<int, Egg>();
        private readonly Dictionary<int, Creature> _creatures = new Dictionary<int, Creature>();

        public Place CurrentPlace
        {
            get { return _currentPlace; }
            set { _currentPlace = value; }
        }
        

        protected override void Awake()
        {
            base.Awake();

            // A place assigned in the inspector is kept; otherwise MainMenu is loaded at startup.
            if (_currentPlace == null)
                LoadPlace("MainMenu");
        }

        /// <summary>
        /// Returns a new instantiated copy on every call, using the cached object as the template;
        /// two LoadEgg(3) calls load Egg3 once and return two copies.
        /// </summary>
        public Egg LoadEgg(int id)
        {
            if (_eggs.ContainsKey(id))
            {
                var egg = _eggs[id];
                if (egg == null)
                {
                    Debug.LogError("Cached null value? why?");
                }
                return LoadCopy<Egg>(egg);
            }
            else
            {
                var prefab = Prefabs.Load("Content/Characters/Egg/Egg" + id);
                if (prefab != null)
                {
                    Egg source = prefab.GetComponent<Egg>();
                    _eggs.Add(id, source);
                    source.transform.parent = _dataCache;
                    source.transform.localPosition = new Vector3(-100, 0, 0);
                    return LoadCopy<Egg>(source);
                }
                Debug.LogError("! Error ! loading / missing Egg prefab");
            }

            return null;
        }

        /// <summary>
        /// Unlike LoadEgg, this returns the cached object itself, so all callers asking for one id
        /// share the same Creature.
        /// </summary>
        public Creature LoadCreature(int id)
        {
            if (_creatures.ContainsKey(id))
            {
                var creature = _creatures[id];
                if (creature == null)
                {
                    Debug.LogError("Cached null value? why?");
                }
                return creature;
            }
            else
            {
                var prefab = Prefabs.Load("Content/Characters/Creatures/Creature" + id);
                if (prefab != null)
                {
                    Creature source = prefab.GetComponent<Creature>();
                    _creatures.Add(id, source);
                    source.transform.parent = _dataCache;
                    source.transform.localPosition = new Vector3(-100, 0, 0);
                    return source;
                }
                Debug.LogError("! Error ! loading / missing Creature prefab: Content/Characters/Creatures/Creature" + id);
            }

            return null;
        }

        /// <summary>
        /// Displaces the current place, loads the new one, sets the minigame UI, closes cards and
        /// parents the place at this object's origin. If the prefab is missing, it returns null and
        /// leaves no current place.
        /// </summary>
        public Place LoadPlace(string prefabName)
        {
            if (_currentPlace != null)
                _currentPlace.Displace();
            var prefab = Prefabs.Load("Content/Places/" + prefabName);
            if (prefab != null)
            {
                _currentPlace = prefab.GetComponent<Place>();
                SetMiniGameUiEnabled(_currentPlace.type != Place.PlaceType.Minigame);

            }
            else
            {
                _currentPlace = null;
                Debug.LogError("! Error ! loading / missing Content/Places/" + prefabName);
            }
            UIController.Instance.CloseCards();
            if (_currentPlace != null)
            {
                _currentPlace.transform.parent = transform;
                _currentPlace.transform.localPosition = new Vector3(0, 0, 0);
                return _currentPlace;
            }

            return null;
        }

        public void LoadPlaceWithTranslation(string prefabName)
        {
            StartCoroutine(_ieloadPlaceWithTranslation(prefabName, null));
        }

        public void LoadPlaceWithTranslation(string prefabName, System.Action runAfterDone)
        {
            // Because += appends to the delegate, the current egg is reactivated after the
            // caller's action; the one-argument overload passes null and skips this.
            runAfterDone += () =>
                {
                    MonoSingleton<AppData.PlayerData>.GetInstance().CurrentEgg.gameObject.SetActive(true);
                };
            StartCoroutine(_ieloadPlaceWithTranslation(prefabName, runAfterDone));
        }

        IEnumerator _ieloadPlaceWithTranslation(string prefabName, System.Action runAfterDone)
        {
            // Accepts names taken from instances, for example "MainMenu(Clone)" becomes
            // "MainMenu".
            prefabName = prefabName.Replace("(Clone)", string.Empty);
            // not so good soultion, i know..
            float failTime = 0;
            // If another transition is running, this waits and gives up after about 0.1 s of frame
            // time; the request is dropped, not queued.
            while (_waitForTranslation)
            {
                failTime += Timer.unscaledDeltaTime;
                yield return new WaitForSeconds(Timer.unscaledDeltaTime);
                if (failTime > 0.1f)
                    yield break;
            }
            _waitForTranslation = true;


            UIController.Instance.CloseCards();
            Resources.UnloadUnusedAssets();
            _placeTranslation.animation.Rewind();
            _placeTranslation.animation.Play();
            // Half the clip runs before the old place is displaced; the clip is then frozen at
            // speed 0 while the new place loads.
            yield return new WaitForSeconds(_placeTranslation.animation.clip.length / 2);
            yield return new WaitForEndOfFrame();

            if (_currentPlace != null)
            {
                _currentPlace.Displace();
                _currentPlace = null;
            }

            _placeTranslation.animation[_placeTranslation.animation.clip.name].speed = 0;
            yield return new WaitForEndOfFrame();
            var prefab = Prefabs.Load("Content/Places/" + prefabName);
            if (prefab != null)
            {
                _currentPlace = prefab.GetComponent<Place>();
                SetMiniGameUiEnabled(_currentPlace.type != Place.PlaceType.Minigame);
                // The callback runs 0.3 s after the new place is created, before it is parented
                // here and before the clip resumes.
                yield return new WaitForSeconds(0.3f);
                if (runAfterDone != null)
                {
                    runAfterDone();
                }
                
            }
            else
            {
                Debug.LogError("! Error ! loading / missing Content/Places/" + prefabName);
                // The clip plays on and later transitions are let in again.
                _placeTranslation.animation[_placeTranslation.animation.clip.name].speed = 1;
                _waitForTranslation = false;
                yield break;
            }
            _currentPlace.transform.parent = transform;
            _currentPlace.transform.localPosition = new Vector3(0, 0, 0);
            yield return new WaitForEndOfFrame();
            _placeTranslation.animation[_placeTranslation.animation.clip.name].speed = 1;
            // The second half of the clip plays before further transitions are let in.
            yield return new WaitForSeconds(_placeTranslation.animation.clip.length / 2);

            _waitForTranslation = false;
        }

        private T LoadCopy<T>(MonoBehaviour template) where T : Component
        {
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }

            T copyComponent = ((GameObject)Instantiate(template.gameObject)).GetComponent<T>();

            // Egg copies stay where Instantiate puts them; any other type is parented under
            // _dataCache.
            if (!(copyComponent is Egg))
                copyComponent.transform.parent = _dataCache;

            return copyComponent;
        }

        private static void SetMiniGameUiEnabled(bool isEnabled)
        {
            // Null entries are skipped; the objects are hidden in Minigame places and shown in all
            // others.
            foreach (var gameObj in UIController.Instance.objectsDisabledWhileMinigame)
            {
                if (gameObj != null)
                    gameObj.SetActive(isEnabled);
            }
        }
    }
}
