/*
 * Lets the player pick a creature from a sprite slider and then buy it or confirm it for hatching.
 * Each frame, Update checks the slider's selected id. When the id changes it loads that creature
 * through ContentHandler and fills the labels. It also shows either the Unlock or the Done button
 * and fades both buttons toward their own colour or gray. Buying takes coins, marks the creature
 * unlocked and goes straight to confirming. Confirming stores the creature id in PlayerData and
 * pushes an analytics event. It then makes sure the EggShop place is loaded, refills its eggs from
 * unlocked creatures, and destroys the dialogue's root.
 */
using Game.Code.Core;
using Game.Code.Core.AppData;
using Game.Code.Core.Content;
using Game.Code.Core.Content.Characters;
using Game.Code.Core.Content.Places;
using Game.Code.Core.Content.Spawners;
using Game.Code.Core.UI.Controlls.Slider;
using Game.Code.Core.UI.UIScripts.Dialogues;
using UnityEngine;
using Game.Code.Core.UI.UIScripts.Labels;
using GaldaLin.Analytics.Implementation;

namespace Game.Code.Core.UI.UIScripts.Dialogues
{
    public class SelectCreatureDialogue : MonoSingleton<SelectCreatureDialogue>
    {

        // Components
        public tk2dTextMesh NameLabel;
        public tk2dTextMesh DescriptionLabel;
        public tk2dTextMesh BirthLabel;
        public tk2dTextMesh PriceLabel;
        public tk2dTextMesh RewardLabel;
        public tk2dSlicedSprite UnlockButton;
        public tk2dSlicedSprite DoneButton;
        public Transform ButtonPanel;
	
        /// <summary>
        /// Wraps the position of ButtonPanel's transform. Update eases it back to the position
        /// captured in Awake while a creature is selected.
        /// </summary>
        public PropertyInvoker<Vector3> ButtonPanelPosition;
        private Vector3 initialButtonPanelPosition;

        public SpriteSlider SpriteSlider;

        /// <summary>
        /// Starts at -1, so the first Update sees a change from any slider id other than -1 and
        /// loads a creature.
        /// </summary>
        private int _selectedCreatureID = -1;
        private Creature _selectedCreature;
        private Color UnlockIniColor, DoneIniColor;

        /// <summary>
        /// The faded colour that disabled buttons lerp toward.
        /// </summary>
        Color Gray = new Color(0.3f, 0.3f, 0.3f, 1);

        public Creature selectedCreature
        {
            get { return _selectedCreature; }
        }
    
        private void Awake()
        {
            // A second copy destroys its own root, two levels up, and leaves the first one in
            // place.
            if (MonoSingleton<SelectCreatureDialogue>._instance != null)
            {
                Destroy(transform.parent.parent.gameObject);
                return;
            }

            MonoSingleton<SelectCreatureDialogue>._instance = this;

            // The panel position and both button colours are captured here, before any fading, so
            // Update can lerp back to them later.
            ButtonPanelPosition = new PropertyInvoker<Vector3>("position", ButtonPanel.transform);
            initialButtonPanelPosition = ButtonPanelPosition.Property;
            UnlockIniColor = UnlockButton.color;
            DoneIniColor = DoneButton.color;

            // The EggShop place is loaded as soon as the dialogue wakes.
            MonoSingletonPersistent<ContentHandler>.Instance.LoadPlace("EggShop");
        
        
        }

        private void Update()
        {

            // Copies AdsEnabled onto the AdSpace component, writing only when the two differ.
            if (!MonoSingletonPersistent<AdSingleton>.IsNull) { 
                if (MonoSingletonPersistent<AdSingleton>.Instance.GetComponent<AdMob.AdSpace>().enabled != AdsEnabled)
                {
                    MonoSingletonPersistent<AdSingleton>.Instance.GetComponent<AdMob.AdSpace>().enabled = AdsEnabled;
                }
            }

            //In case slider id is 0
            if (!ApplicationData.IsTutorial)
                if (SpriteSlider._selectedId == 0)
                {
                    // Outside the tutorial, creature 0 cannot be picked: the selection jumps to 1
                    // and the first sprite is hidden.
                    SpriteSlider._selectedId = 1;
                    SpriteSlider.spriteList[0].gameObject.SetActive(false);
                }

            // ContentHandler.LoadCreature runs once for each change of selection, not on every
            // frame.
            if (_selectedCreatureID != SpriteSlider._selectedId)
            {
                _selectedCreature = MonoSingletonPersistent<ContentHandler>.Instance.LoadCreature(SpriteSlider._selectedId);
                _selectedCreatureID = SpriteSlider._selectedId;

                NameLabel.text = _selectedCreature.ItemName;

                // In the tutorial, creature 0 shows neither description nor birth time; the others
                // show both again.
                DescriptionLabel.gameObject.SetActive(true);
                BirthLabel.gameObject.SetActive(true);
                if (_selectedCreatureID == 0 && ApplicationData.IsTutorial)
                {
                    DescriptionLabel.gameObject.SetActive(false);
                }else
                    DescriptionLabel.text = _selectedCreature.Description;


                if (_selectedCreatureID == 0 && ApplicationData.IsTutorial)
                {
                    BirthLabel.gameObject.SetActive(false);
                }else
                    BirthLabel.text = "BIRTH: " + HatchPanel.formatTimeDays(_selectedCreature.hatchTime);

                RewardLabel.text = "REWARD: " + _selectedCreature._reward + " COINS";

                // Prices up to 9999 are shown in full. Larger prices are truncated to tenths of
                // thousands: 12399 becomes 123.99, then 123, then "12.3k".
                if (_selectedCreature.price <= 9999)
                {
                    PriceLabel.text = _selectedCreature.price + string.Empty;
                }
                else
                {
                    PriceLabel.text = ((int) (_selectedCreature.price /100f))/10f + "k";
                }
            }

            // An unlocked creature shows only Done; a locked one shows only Unlock.
            if (_selectedCreature != null)
            {
                if (_selectedCreature.unlocked)
                {
                    UnlockButton.gameObject.SetActive(false);
                    DoneButton.gameObject.SetActive(true);
                }
                else
                {
                    UnlockButton.gameObject.SetActive(true);
                    DoneButton.gameObject.SetActive(false);
                }
            }


            // Eases the dialogue toward (0, 0, -1) using unscaled time, so the slide-in still runs
            // when the game's time scale is changed.
            transform.localPosition = Vector3.Lerp(transform.localPosition,
                                                    new Vector3(0, 0, -1), Timer.unscaledDeltaTime*3);

            // With no creature loaded, both buttons fade to gray.
            if (selectedCreature == null)
            {
                DoneButton.color = Color.Lerp(DoneButton.color, Gray, Timer.unscaledDeltaTime * 3);
                UnlockButton.color = Color.Lerp(UnlockButton.color, Gray, Timer.unscaledDeltaTime*3);
            }
            else
            {
                VecHelper.Vec3Lerp(ButtonPanelPosition, initialButtonPanelPosition, Timer.unscaledDeltaTime*5f, 0.0001f);

                // During the tutorial any creature other than 0 greys out both buttons. This
                // matches BuySelectedCreature, which ignores those creatures.
                if (ApplicationData.IsTutorial && selectedCreature.getId() > 0)
                {
                    DoneButton.color = Color.Lerp(DoneButton.color, Gray, Timer.unscaledDeltaTime * 3);
                    UnlockButton.color = Color.Lerp(UnlockButton.color, Gray, Timer.unscaledDeltaTime * 3);
                }else 
                    if (!selectedCreature.unlocked)
                    {
                        // A locked creature brightens Unlock and greys Done; the else branch does
                        // the reverse for an unlocked one.
                        DoneButton.color = Color.Lerp(DoneButton.color, Gray, Timer.unscaledDeltaTime*3);
                        UnlockButton.color = Color.Lerp(UnlockButton.color, UnlockIniColor, Timer.unscaledDeltaTime * 3);
                    }
                    else
                    {
                        DoneButton.color = Color.Lerp(DoneButton.color, DoneIniColor, Timer.unscaledDeltaTime * 3);
                        UnlockButton.color = Color.Lerp(UnlockButton.color, Gray, Timer.unscaledDeltaTime*3);
                    }


            }

        }

        /// <summary>
        /// The click sound plays before any check, so a refused purchase is still heard.
        /// </summary>
        public void BuySelectedCreature()
        {
            SoundEffects.SoundManager.GetInstance().Play("ButtonClick");

            // In the tutorial only creature 0 can be bought; for any other creature the method
            // returns without a message.
            if (ApplicationData.IsTutorial && selectedCreature.getId()>0)
                return;

            if (selectedCreature != null)
            {
        

                if (!selectedCreature.unlocked)
                {
                    // Exact change is enough: 500 coins buys a creature priced 500 and leaves 0.
                    if (MonoSingleton<PlayerData>.GetInstance().Currency >= selectedCreature.price)
                    {
                        MonoSingleton<PlayerData>.GetInstance().Currency -= selectedCreature.price;
                        selectedCreature.unlocked = true;

                        // A successful purchase goes straight into confirming the creature.
                        DoneSelectingCreature();
                    }
                    else
                    {
                        Dialogue.Notify("NOT-ENOUGH-COINS");
                    }
                }
                else
                {
                    Dialogue.Notify("CREATURE-ALREADY-OWNED");
                }
            }
        }
   

        public void DoneSelectingCreature()
        {
            SoundEffects.SoundManager.GetInstance().Play("ButtonClick");


            // Confirming creature 0 while the tutorial is in its Start phase moves the tutorial on
            // by one phase.
            if (ApplicationData.IsTutorial && selectedCreature.getId()==0)
                if (MonoSingletonPersistent<AppData.Tutorial>.Instance.CurrentState == AppData.Tutorial.TutorialPhase.Start)
                    MonoSingletonPersistent<AppData.Tutorial>.Instance.CurrentState++;


            if (selectedCreature != null)
            {
                if (selectedCreature.unlocked)
                {
                    // The hatch selection is stored before the analytics event, which reads the
                    // creature's name from PlayerData.SelectedCreature.
                    MonoSingleton<PlayerData>.GetInstance().SelectedCreatureToHatch = selectedCreature.getId();


                
                    // The event name drops "-NAME" from the item name, so "DRAGON-NAME" becomes
                    // "Bought:Creature:DRAGON".
                    var creatureEvent = new AnalyticsEvent("Bought:Creature:" + MonoSingleton<PlayerData>.GetInstance().SelectedCreature.ItemName.Replace("-NAME", string.Empty));
                    GaldaLin.Analytics.AGAnalytics.Asset.PushEvent(creatureEvent);


                    // From another place, EggShop is loaded with a transition and its eggs are
                    // refilled in the callback once it has loaded. If EggShop is already current,
                    // the eggs are refilled right away.
                    if (MonoSingletonPersistent<ContentHandler>.Instance.CurrentPlace.type != Place.PlaceType.EggShop)
                    {
                        MonoSingletonPersistent<ContentHandler>.Instance.LoadPlaceWithTranslation("EggShop", () =>
                                                                                                                  {
                                                                                                                      var ch = MonoSingletonPersistent<ContentHandler>.Instance;

                                                                                                                      if (ch != null)
                                                                                                                      {

                                                                                                                          if (ch.CurrentPlace.GetComponent<Game.Code.Core.UI.UIScripts.Shop.EggShop>() != null)
                                                                                                                          {
                                                                                                                              ch.CurrentPlace.GetComponent<Game.Code.Core.UI.UIScripts.Shop.EggShop>().RandomizeFromUnlocked();
                                                                                                                          }
                                                                                                                          else
                                                                                                                          {
                                                                                                                              Debug.LogError("Fuuuu its: " + ch.CurrentPlace.name);
                                                                                                                          }
                                                                                                                      }
                                                                                                                      else
                                                                                                                      {
                                                                                                                          Debug.LogError("Content handler is null wtf...");
                                                                                                                      }
                                                                                                                  });
                
                    }else
                    {
                        var ch = MonoSingletonPersistent<ContentHandler>.Instance;

                        if (ch != null)
                        {
                        
                            if (ch.CurrentPlace.GetComponent<Game.Code.Core.UI.UIScripts.Shop.EggShop>() != null)
                            {
                                ch.CurrentPlace.GetComponent<Game.Code.Core.UI.UIScripts.Shop.EggShop>().RandomizeFromUnlocked();
                            }
                            else
                            {
                                Debug.LogError("Fuuuu its: " + ch.CurrentPlace.name);
                            }
                        }
                        else
                        {
                            Debug.LogError("Content handler is null wtf...");
                        }
                    }


                    // Destroys the same root that Awake removes for duplicates. This happens right
                    // after the load is started, without waiting for its callback.
                    Destroy(transform.parent.parent.gameObject);
                }
                else
                {
                    // Confirming a locked creature only shows a notice; nothing is stored.
                    Dialogue.Notify("Sorry, but this creature is locked. You need to unlock it first.");
                }
            }
        }

        /// <summary>
        /// Lets one button do either job: a locked creature goes to buying, an unlocked one to
        /// confirming. With no creature selected, it does nothing.
        /// </summary>
        public void UnlockOrBuySelectedCreature()
        {

            if (selectedCreature != null)
            {
                if (!selectedCreature.unlocked)
                {
                    BuySelectedCreature();
                }
                else
                {
                    DoneSelectingCreature();
                }
            
            }
        }

        /// <summary>
        /// Starts the transition to MainMenu; the dialogue itself is not destroyed here.
        /// </summary>
        public void GoBackToMainMenu()
        {
            MonoSingletonPersistent<ContentHandler>.Instance.LoadPlaceWithTranslation("MainMenu");
            SoundEffects.SoundManager.GetInstance().Play("ButtonClick");

        }

        /// <summary>
        /// The value Update keeps copying onto the AdSpace component.
        /// </summary>
        private bool AdsEnabled;

    }
}
