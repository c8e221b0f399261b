/*
 * Scene singleton that holds the player's egg, currency and stock of bought food and medicine, and
 * converts them to and from JSON for PlayerPrefInterface, which loads in Awake and saves on pause
 * and on quit. Purchases enter through BuyItem directly or through UnlockItem after a confirmation
 * dialogue, and both end in FinishBuyItem. That method deducts the price and then either adds
 * stock for the current place's shop or marks the item unlocked. Eat and ApplyMedicine use up one
 * unit to raise egg stats. HatchEggTo shows the hatch animation, and a click on the creature
 * starts ResetEgg, which pays the reward, replaces the egg and waits for a new creature selection.
 */
using System.Collections;
using System.Collections.Generic;
using Libs;
using System;
using Game.Code.Core.Content.Characters;
using System.Linq;
using Game.Code.Core.Content;
using Game.Code.Core.Content.Characters.Ext;
using Game.Code.Core.Content.Places;
using Game.Code.Core.Content.Places.Album;
using Game.Code.Core.Content.ShopItems;
using Game.Code.Core.Content.Weather;
using Game.Code.Core.Content.Weather.WeatherTypes;
using Game.Code.Core.UI;
using Game.Code.Core.UI.UIScripts;
using Game.Code.Core.UI.UIScripts.Table;
using SoundEffects;
using UnityEngine;

namespace Game.Code.Core.AppData
{
    public class PlayerData : MonoSingleton<PlayerData>
    {
        /// <summary>
        /// While this is non-null, UnlockItem and BuyItem ignore new requests.
        /// </summary>
        private Dialogue _buyingItemDialogue;
        private ShopItem _buyingItem;
        /// <summary>
        /// Chooses the branch in FinishBuyItem: true marks the item unlocked, false adds it to the
        /// food or medicine stock.
        /// </summary>
        private bool _unlocking;
        private bool _InAppAdsRemoval = false;

        /// <summary>
        /// Assigned in the inspector; LoadSettings writes into it, so it must be set before
        /// loading, and ResetEgg replaces it.
        /// </summary>
        [SerializeField]
        private Egg _currentEgg;

        /// <summary>
        /// Counts OnApplicationPause calls; only incremented.
        /// </summary>
        private int pauseAmount = 0;
        /// <summary>
        /// -1 means both "not yet read" and "nothing selected", so while no creature is selected
        /// the getter reads PlayerPrefs on every access.
        /// </summary>
        private int _selectedCreatureToHatch = -1;

        private List<Medicine> _boughtMedicine = new List<Medicine>();
        private List<Food> _boughtFood = new List<Food>();

        public int SelectedCreatureToHatch
        {
            get
            {
                if (_selectedCreatureToHatch == -1)
                {
                    _selectedCreatureToHatch = PlayerPrefs.GetInt("_selectedCreatureToHatch", -1);
                }
                return _selectedCreatureToHatch;
            }
            set
            {
                _selectedCreatureToHatch = value;
                PlayerPrefs.SetInt("_selectedCreatureToHatch", _selectedCreatureToHatch);
            }
        }

        /// <summary>
        /// Loads the creature through ContentHandler on every access and returns null when no
        /// creature is selected.
        /// </summary>
        public Creature SelectedCreature
        {
            get
            {
                if (SelectedCreatureToHatch != -1)
                {
                    return ContentHandler.GetInstance().LoadCreature(SelectedCreatureToHatch);
                }
                return null;
            }
        }

        public bool InAppAdsRemoval
        {
            get { return _InAppAdsRemoval; }
            set
            {
                _InAppAdsRemoval = value;
                PlayerPrefs.SetInt("_InAppAdsRemoval", _InAppAdsRemoval ? 1 : 0);
            }
        }

        /// <summary>
        /// Loaded in LoadSettings, clamped to 0 in ExportSettings and set to 2200 in Awake on the
        /// first application run.
        /// </summary>
        public float Currency { get; set; }

        /// <summary>
        /// Returns the live list, so callers change the shared stock directly.
        /// </summary>
        public List<Medicine> BoughtMedicine
        {
            get { return _boughtMedicine; }
        }

        public List<Food> BoughtFood
        {
            get { return _boughtFood; }
        }

        public Egg CurrentEgg
        {
            get
            {
                return _currentEgg;
            }
        }

        /// <summary>
        /// Egg stats come from the nested "EggData" object, while the stock lists and currency are
        /// top-level keys. Stock is restored only when EggData is present, and loaded entries are
        /// appended to the existing lists without clearing them.
        /// </summary>
        public void LoadSettings(JSONObject data)
        {
            // A missing key reads as 0, which means ads are not removed.
            _InAppAdsRemoval = PlayerPrefs.GetInt("_InAppAdsRemoval") == 1;
            if (ApplicationData.IsTutorial)
            {
            }
            var contentHandler = ContentHandler.Instance;

            var eggData = data.GetField("EggData");


            if (eggData != null)
            {
                if (contentHandler == null)
                {
                }

                CurrentEgg._skinColor = eggData.GetFieldi("_skinColor");
                CurrentEgg._eyeBallColor = eggData.GetFieldi("_eyeBallColor");
                CurrentEgg._patternColor = eggData.GetFieldi("_patternColor");
                CurrentEgg._patternId = eggData.GetFieldi("_patternId");
                CurrentEgg._extraId = eggData.GetFieldi("_extraId");

                var boughtTime = eggData.GetFieldf("boughtTime");
                // Export stores the time divided by 100 and this reverses it; e.g. 12345 is saved
                // as 123.45.
                CurrentEgg.boughtAtTime = boughtTime * 100f;
                _currentEgg._fun = (eggData.GetFieldi("fun"));
                _currentEgg._health = (eggData.GetFieldi("health"));
                _currentEgg._hunger = (eggData.GetFieldi("hunger"));
                CurrentEgg.NegativeScore = eggData.GetFieldi("NegativeScore");
                CurrentEgg.PositiveScore = eggData.GetFieldi("PositiveScore");
                // Dirt is added to the egg's current value rather than assigned.
                CurrentEgg.Dirt += eggData.GetFieldf("Dirt");
                Debug.Log("Loaded stats: fun " + _currentEgg._fun + " health " + _currentEgg._health + " _hunger " + _currentEgg._hunger);

                // The count key is followed by indexed keys such as "BoughtFood-Name-0" and
                // "BoughtFood-Amount-0", which match what ExportSettings writes.
                int foodAmounts = data.GetFieldi("BoughtFood-Amounts");
                for (var i = 0; i < foodAmounts; i++)
                {
                    // The asset is found by name under Resources, and names that load nothing are
                    // skipped.
                    var food = Resources.Load<Food>("Content/ShopItems/Food/" + data.GetField("BoughtFood-Name-" + i).str);
                    if (food != null)
                    {
                        food.amount = data.GetFieldi("BoughtFood-Amount-" + i);
                        _boughtFood.Add(food);
                    }
                }

                int medicineAmounts = data.GetFieldi("BoughtMedicine-Amounts");
                for (var i = 0; i < medicineAmounts; i++)
                {
                    var medicine = Resources.Load<Medicine>("Content/ShopItems/Medicines/" + data.GetField("BoughtMedicine-Name-" + i).str);
                    if (medicine != null)
                    {
                        medicine.Amount = data.GetFieldi("BoughtMedicine-Amount-" + i);
                        _boughtMedicine.Add(medicine);
                    }
                }
                // When the key is absent, the egg keeps its current hashCode.
                if (
                    eggData.GetField("hashCode") !=
                    null)
                {
                    CurrentEgg.hashCode =
                        eggData.GetField("hashCode").str;
                }
            }
            // Read whether or not EggData exists.
            Currency = data.GetFieldi("currency");
        }

        /// <summary>
        /// Uses the same keys LoadSettings reads. EggData is always written, and it is an empty
        /// object when there is no egg.
        /// </summary>
        public JSONObject ExportSettings()
        {
            JSONObject obj = new JSONObject();
            JSONObject egg = new JSONObject();
            if (_currentEgg != null)
            {
                egg.AddField("_skinColor",
                             _currentEgg._skinColor);
                egg.AddField("_eyeBallColor",
                             _currentEgg._eyeBallColor);
                egg.AddField("_patternColor",
                             _currentEgg._patternColor);
                egg.AddField("_patternId",
                             _currentEgg._patternId);
                egg.AddField("_extraId",
                             _currentEgg._extraId);

                egg.AddField("boughtTime",
                             (_currentEgg.boughtAtTime / 100));

                egg.AddField("fun",
                             (_currentEgg._fun));
                egg.AddField("health",
                             (_currentEgg._health));
                egg.AddField("hunger", (_currentEgg._hunger));
                egg.AddField("hashCode", (_currentEgg.hashCode));
                egg.AddField("NegativeScore", (_currentEgg.NegativeScore));
                egg.AddField("PositiveScore", (_currentEgg.PositiveScore));
                egg.AddField("Dirt", (_currentEgg.Dirt));
            }

            obj.AddField("EggData", egg);

            obj.AddField("BoughtFood-Amounts", _boughtFood.Count);
            for (var i = 0; i < _boughtFood.Count; i++)
            {
                var food = _boughtFood[i];
                if (food != null)
                {
                    obj.AddField("BoughtFood-Amount-" + i, food.amount);
                    obj.AddField("BoughtFood-Name-" + i, food.name);
                }
            }
            obj.AddField("BoughtMedicine-Amounts", _boughtMedicine.Count);
            for (var i = 0; i < _boughtMedicine.Count; i++)
            {
                var medicine = _boughtMedicine[i];
                if (medicine != null)
                {
                    obj.AddField("BoughtMedicine-Amount-" + i, medicine.Amount);
                    obj.AddField("BoughtMedicine-Name-" + i, medicine.name);
                }
            }
            // The clamp also changes the live Currency value, not only the exported one.
            if (Currency < 0)
            {
                Currency = 0;
            }
            obj.AddField("currency", Currency);
            return obj;
        }

        protected void Awake()
        {
            // The first read of ApplicationExecutions triggers ApplicationData's initialization,
            // which adds one to the stored count, so the value is 1 only on the first run. The
            // 2200 then overrides any loaded currency.
            PlayerPrefInterface.loadPlayerData();
            if (ApplicationData.ApplicationExecutions == 1)
            {
                Currency = 2200;
            }
        }

        [UsedImplicitly]
        void OnApplicationQuit()
        {
            PlayerPrefInterface.savePlayerData();
        }

        [UsedImplicitly]
        void OnApplicationPause(bool pauseStatus)
        {
            // pauseStatus is ignored, so data is saved both when the app pauses and when it
            // resumes.
            PlayerPrefInterface.savePlayerData();
            pauseAmount++;
        }

        /// <summary>
        /// Nothing is deducted here; FinishBuyItem runs only when the dialogue's OnYes fires.
        /// </summary>
        public void UnlockItem(ShopItem item)
        {
            if (_buyingItemDialogue != null)
            {
                //Already Buying
                return;
            }
            _buyingItem = item;
            _buyingItemDialogue = Dialogue.AskPlayer("ARE-YOU-SURE?");
            _buyingItemDialogue.OnYes += FinishBuyItem;
            _unlocking = true;
        }

        /// <summary>
        /// Skips confirmation and completes the purchase immediately.
        /// </summary>
        public void BuyItem(ShopItem item)
        {
            if (_buyingItemDialogue != null)
            {
                //Already Buying
                return;
            }
            _buyingItem = item;
            _unlocking = false;
            FinishBuyItem();
        }

        void FinishBuyItem()
        {
            if (_buyingItem != null)
            {
                // A price equal to the balance is allowed; e.g. 100 coins and a price of 30 leave
                // 70. When there are too few coins, only a notice is shown and nothing changes.
                if (Currency >= _buyingItem.price)
                {
                    Currency -= _buyingItem.price;
                    if (!_unlocking)
                    {
                        // Only Restaurant and Hospital add stock; at any other place type the
                        // price is deducted and nothing is added.
                        switch (ContentHandler.Instance.CurrentPlace.type)
                        {
                            case Place.PlaceType.Restaurant:
                                {
                                    // Moves the restaurant tutorial from step 1 to 3 and closes
                                    // the open shop.
                                    if (ApplicationData.IsTutorial && Tutorial.Instance.RestaurantState == 1)
                                    {
                                        Tutorial.Instance.RestaurantState = 3;
                                        TableShop.LastestShop.Close();
                                    }

                                    GaldaLin.Analytics.Implementation.AnalyticsEvent _event;
                                    _event = new GaldaLin.Analytics.Implementation.AnalyticsEvent("Food:Purchased:" + _buyingItem.ItemName);
                                    GaldaLin.Analytics.AGAnalytics.Asset.PushEvent(_event);

                                    // When the list already holds this item it gains one unit;
                                    // otherwise it is added with amount 1.
                                    if (BoughtFood.Contains(_buyingItem as Food))
                                    {
                                        BoughtFood[BoughtFood.IndexOf(_buyingItem as Food)].amount++;
                                    }
                                    else
                                    {
                                        BoughtFood.Add(_buyingItem as Food);
                                        BoughtFood[BoughtFood.IndexOf(_buyingItem as Food)].amount = 1;
                                    }
                                }
                                break;

                            case Place.PlaceType.Hospital:
                                {
                                    // Moves the hospital tutorial from step 1 to 3 and closes the
                                    // open shop.
                                    if (ApplicationData.IsTutorial && Tutorial.Instance.HospitalState == 1)
                                    {
                                        Tutorial.Instance.HospitalState = 3;
                                        TableShop.LastestShop.Close();
                                    }

                                    GaldaLin.Analytics.Implementation.AnalyticsEvent _event;
                                    _event = new GaldaLin.Analytics.Implementation.AnalyticsEvent("Medicine:Purchased:" + _buyingItem.ItemName);
                                    GaldaLin.Analytics.AGAnalytics.Asset.PushEvent(_event);

                                    if (BoughtMedicine.Contains(_buyingItem as Medicine))
                                    {
                                        BoughtMedicine[BoughtMedicine.IndexOf(_buyingItem as Medicine)].Amount++;
                                    }
                                    else
                                    {
                                        BoughtMedicine.Add(_buyingItem as Medicine);
                                        BoughtMedicine[BoughtMedicine.IndexOf(_buyingItem as Medicine)].Amount = 1;
                                    }
                                }
                                break;
                        }
                    }
                    else
                    {
                        _buyingItem.unlocked = true;
                    }
                }
                else
                {
                    Dialogue.Notify("NOT-ENOUGH-COINS");
                }
            }
        }

        public void Eat(Food food)
        {
            if (food != null)
            {
                SoundManager.GetInstance().Play("Eat");
                if (ApplicationData.IsTutorial && Tutorial.Instance.RestaurantState == 3)
                {
                    Tutorial.Instance.RestaurantState = 4;
                }
                // Raises hunger by the food's Buff, uses up one unit, and removes the entry once
                // the amount reaches 0.
                CurrentEgg._hunger += food.Buff;
                CurrentEgg.GetComponent<EmotionController>().Eat();
                food.amount -= 1;
                if (food.amount <= 0)
                {
                    BoughtFood.Remove(food);
                }
            }
        }

        public void ApplyMedicine(Medicine medicine)
        {
            if (medicine != null)
            {
                SoundManager.GetInstance().Play("Eat");
                if (ApplicationData.IsTutorial && Tutorial.Instance.HospitalState == 3)
                {
                    Tutorial.Instance.HospitalState = 4;
                }
                // Buff goes to the stat named by buffType, Fun also plays the Drug emotion, and
                // every type plays Eat afterwards.
                switch (medicine.buffType)
                {
                    case Medicine.BuffType.Health:
                        CurrentEgg._health += medicine.Buff;
                        break;

                    case Medicine.BuffType.Fun:
                        CurrentEgg._fun += medicine.Buff;
                        CurrentEgg.GetComponent<EmotionController>().Drug();
                        break;

                    case Medicine.BuffType.Hunger:
                        CurrentEgg._hunger += medicine.Buff;
                        break;
                }
                CurrentEgg.GetComponent<EmotionController>().Eat();
                medicine.Amount -= 1;
                if (medicine.Amount <= 0)
                {
                    BoughtMedicine.Remove(medicine);
                }
            }
        }

        public bool HatchEggTo(Creature creature)
        {
            // Returns false without doing anything in the main menu or while the in-app shop
            // exists.
            if (ContentHandler.Instance.CurrentPlace.type == Place.PlaceType.MainMenu || !InAppTableShop.IsNull)
            {
                return false;
            }
            if (ApplicationData.IsTutorial)
            {
                Tutorial.Instance.CurrentState = 10;
            }
            // All open dialogues and the shop are closed before the scene changes to Home.
            foreach (Dialogue dialogue in Dialogue.Dialogues)
            {
                dialogue.Close();
            }
            if (TableShop.LastestShop != null)
            {
                TableShop.LastestShop.Close();
            }

            ContentHandler.Instance.LoadPlaceWithTranslation("Home");

            var newDialogue = Prefabs.Load("UI/Dialogues/EggHasHatchedDialogue");
            // The dialogue is parented to the egg with its local transform reset, so it sits
            // exactly on the egg.
            newDialogue.transform.parent = CurrentEgg.transform;
            newDialogue.transform.localPosition = Vector3.zero;
            newDialogue.transform.localScale = Vector3.one;
            newDialogue.transform.localRotation = Quaternion.identity;

            UIController.Instance.CloseCards();

            // The prefab must contain children named "Sprite0" and "Particle System".
            tk2dSprite creatureSprite = (newDialogue.transform.FindChild("Sprite0").gameObject.GetComponent<tk2dSprite>());
            ParticleSystem particleSystem = (newDialogue.transform.FindChild("Particle System").gameObject.GetComponent<ParticleSystem>());

            creatureSprite.gameObject.SetActive(true);
            // Records the egg's hash on the creature before the sprite shows the creature's id.
            creature.EggHash = CurrentEgg.hashCode;
            creatureSprite.spriteId = creature.getId();
            creatureSprite.ForceBuild();

            SoundManager.GetInstance().Play("Egg-Hatch");
            // The particles are removed after 3 seconds and the egg skin is hidden after 1 second.
            StartCoroutine(DestroyObjectAfterDelay(3f, particleSystem.gameObject));
            StartCoroutine(DisableObjectAfterDelay(1, CurrentEgg.transform.FindChild("Skin").gameObject));

            // The closure captures newDialogue. A click ends the tutorial if it is at step 10,
            // removes the dialogue and starts ResetEgg with a 5-second delay.
            creatureSprite.GetComponent<tk2dUIItem>().OnClick += () =>
            {
                if (ApplicationData.IsTutorial && Tutorial.Instance.CurrentState == 10)
                {
                    Tutorial.Instance.CurrentState = Tutorial.TutorialPhase.Finished;
                }
                StartCoroutine(DestroyObjectAfterDelay(0f, newDialogue));
                StartCoroutine(ResetEgg(5f));
            };

            return true;
        }

        IEnumerator DestroyObjectAfterDelay(float time, GameObject target)
        {
            yield return new WaitForSeconds(time);
            // The null check covers objects that were already destroyed while the coroutine
            // waited.
            if (target != null)
            {
                Destroy(target);
            }
        }

        IEnumerator DisableObjectAfterDelay(float time, GameObject target)
        {
            yield return new WaitForSeconds(time);
            if (target != null)
            {
                target.SetActive(false);
            }
        }

        /// <summary>
        /// Switches to the Album and zooms on the selected creature. After the delay it pays that
        /// creature's reward, clears the selection and replaces the egg with egg 0, disabled. It
        /// then opens the creature selection dialogue and waits until a choice is made.
        /// </summary>
        public IEnumerator ResetEgg(float time)
        {
            ContentHandler.Instance.LoadPlaceWithTranslation("Album",
                                                             () =>
                                                             {
                                                                 Album album =
                                                                     ContentHandler.Instance.CurrentPlace.GetComponent<Album>();
                                                                 album.ZoomOn(SelectedCreatureToHatch);
                                                             });
            yield return new WaitForSeconds(time);
            if (SelectedCreature != null)
            {
                Currency += SelectedCreature._reward;
                GaldaLin.Analytics.Implementation.AnalyticsEvent _event;
                _event = new GaldaLin.Analytics.Implementation.AnalyticsEvent("Creature:Hatched:" + SelectedCreature.ItemName);
                GaldaLin.Analytics.AGAnalytics.Asset.PushEvent(_event);
            }
            // Goes through the setter, so the cleared selection is also saved to PlayerPrefs.
            SelectedCreatureToHatch = -1;

            if (_currentEgg != null)
            {
                Destroy(_currentEgg.gameObject);
            }
            _currentEgg = ContentHandler.Instance.LoadEgg(0);
            _currentEgg.JustBought();
            _currentEgg.enabled = false;
            Prefabs.Load("UI/Dialogues/SelectCreatureDialogue");
            // Polls once per second until something sets a new selection, then waits one more
            // second before enabling the egg and calling JustBought again.
            while (SelectedCreatureToHatch == -1)
            {
                yield return new WaitForSeconds(1);
            }
            yield return new WaitForSeconds(1);
            _currentEgg.enabled = true;
            _currentEgg.JustBought();
        }
    }
}
