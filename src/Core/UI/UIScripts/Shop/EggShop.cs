/*
 * Runs the egg customization shop, which coordinates five EggShopEditor panels. Each physics step,
 * FixedUpdate reads the editors' summed cost and change flags and sets the action button: "CHOOSE"
 * for a free change, "Buy" with a price (grayed when the player cannot afford it), or "Finish".
 * The category click handlers show one editor and hide the others. ClickOnBuy clears the change
 * flags, asks for confirmation before BuySelectedContent charges each editor, or marks every
 * editor finished and loads "Home". Awake activates four editors at once, and Start hides them
 * again 0.01 s later.
 */
using Game.Code.Core.AppData;
using Game.Code.Core.Content;
using Game.Code.Core.Content.Places;
using Game.Code.Core.UI.UIScripts.Dialogues;
using UnityEngine;
using SoundEffects;

namespace Game.Code.Core.UI.UIScripts.Shop
{
	public class EggShop : Place
	{
		#region Private Vars
		/// <summary>
		/// Dialogue opened by ClickOnBuy; while it is non-null, further clicks open no second
		/// dialogue.
		/// </summary>
		private Dialogue _dialogue;

		[SerializeField] private tk2dTextMesh _priceLabel;
		[SerializeField] private tk2dTextMesh _buttonLabel;

        public EggShopEditor EyeEditor;
		public EggShopEditor SkinEditor;
		public EggShopEditor PatternEditor;
        public EggShopEditor ExtraEditor;
        public EggShopEditor MouthEditor;
        
		public tk2dSlicedSprite _buttonBackground;
		/// <summary>
		/// Button color captured in Start and restored whenever the price becomes affordable again.
		/// </summary>
		private Color _baseButtonColor;
		#endregion

		private void Awake()
		{
			// Coroutine with zero wait: the four editors are switched on after the first yield
			// instead of synchronously inside Awake.
			StartCoroutine(ActiveEditors(true, 0));

        }

		protected override void Start()
		{
			base.Start();

			// Captured before any FixedUpdate can gray the button, so the original color is what
			// gets restored.
			_baseButtonColor = _buttonBackground.color;
			
			// Hides the editors 0.01 s after the Awake coroutine showed them, so each is active
			// for only a short span.
			StartCoroutine(ActiveEditors(false, 0.01f));
		}

		private void FixedUpdate()
		{
			// Price is read once per step, because TotalPrice walks four editors on every access.
			int price = TotalPrice;

            if (FreeUpdate)
            {
                // Each label is assigned only when it differs, so the text mesh is not rewritten
                // every physics step.
                if (_buttonLabel.text != "CHOOSE")
                {
                    _buttonLabel.text = "CHOOSE";
                    _buttonLabel.anchor = TextAnchor.MiddleCenter;
                }

                if (_priceLabel.text != string.Empty)
                {
                    _priceLabel.text = string.Empty;
                }
            }
            else
            {
                if (price > 0)
                {
                    if (_buttonLabel.text != "Buy")
                    {
                        _buttonLabel.text = "Buy";
                        _buttonLabel.anchor = TextAnchor.MiddleRight;
                    }
                    if (_priceLabel.text != price + string.Empty)
                    {
                        _priceLabel.text = price + string.Empty;
                    }

                    // Gray marks a purchase the player cannot afford; ForceBuild rebuilds the
                    // sliced sprite so the new color shows.
                    if (price > PlayerData.Instance.Currency)
                    {
                        if (_buttonBackground.color != Color.gray)
                        {
                            _buttonBackground.color = Color.gray;
                            _buttonBackground.ForceBuild();
                        }
                    }
                    else
                    {
                        if (_buttonBackground.color != _baseButtonColor)
                        {
                            _buttonBackground.color = _baseButtonColor;
                            _buttonBackground.ForceBuild();
                        }
                    }

                }
                else
                {
                    // No cost and no pending free change: the button finishes and leaves the shop.
                    if (_buttonLabel.text != "Finish")
                    {
                        _buttonLabel.text = "Finish";
                        _buttonLabel.anchor = TextAnchor.MiddleCenter;
                    }
                    if (_priceLabel.text != string.Empty)
                    {
                        _priceLabel.text = string.Empty;
                    }
                }

            }

            // Ads stay off for as long as a SelectCreatureDialogue instance exists.
            if (!MonoSingleton<SelectCreatureDialogue>.IsNull)
            {
                AdsEnabled = false;
            }

        }

		/// <summary>
		/// Each click handler hides the other four editors and then shows its own, so only one
		/// category panel is visible at a time.
		/// </summary>
		private void ClickOnEyeEditor ()
		{
			SoundManager.GetInstance().Play("ButtonClick");
            ContinueTutorial();

            SkinEditor.gameObject.SetActive(false);
			PatternEditor.gameObject.SetActive(false);
			MouthEditor.gameObject.SetActive(false);
            ExtraEditor.gameObject.SetActive(false);

            if (!EyeEditor.gameObject.activeSelf)
				EyeEditor.gameObject.SetActive(true);
		}

        private void ContinueTutorial()
        {
            // Opening any category moves the tutorial from AccessShop to PickUnderwear; in any
            // other state nothing changes.
            if (ApplicationData.IsTutorial && MonoSingletonPersistent<AppData.Tutorial>.Instance.CurrentState == TutorialState.AccessShop)
            {
                MonoSingletonPersistent<AppData.Tutorial>.Instance.CurrentState = TutorialState.PickUnderwear;
            }
        }

		private void ClickOnSkinEditor ()
		{
			SoundManager.GetInstance().Play("ButtonClick");
            ContinueTutorial();

            EyeEditor.gameObject.SetActive(false);
			PatternEditor.gameObject.SetActive(false);
			MouthEditor.gameObject.SetActive(false);
			ExtraEditor.gameObject.SetActive(false);

            if (!SkinEditor.gameObject.activeSelf)
				SkinEditor.gameObject.SetActive(true);
		}

		private void ClickOnPatternEditor ()
		{
			SoundManager.GetInstance().Play("ButtonClick");
            ContinueTutorial();

            EyeEditor.gameObject.SetActive(false);
			SkinEditor.gameObject.SetActive(false);
			MouthEditor.gameObject.SetActive(false);
            ExtraEditor.gameObject.SetActive(false);

            if (!PatternEditor.gameObject.activeSelf)
				PatternEditor.gameObject.SetActive(true);
		}

        private void ClickOnExtraEditor()
        {
            SoundManager.GetInstance().Play("ButtonClick");
            ContinueTutorial();

            EyeEditor.gameObject.SetActive(false);
            PatternEditor.gameObject.SetActive(false);
            MouthEditor.gameObject.SetActive(false);
            SkinEditor.gameObject.SetActive(false);

            if (!ExtraEditor.gameObject.activeSelf)
                ExtraEditor.gameObject.SetActive(true);
        }
        private void ClickOnMouthEditor()
        {
            SoundManager.GetInstance().Play("ButtonClick");
            ContinueTutorial();

            EyeEditor.gameObject.SetActive(false);
            PatternEditor.gameObject.SetActive(false);
			SkinEditor.gameObject.SetActive(false);
            ExtraEditor.gameObject.SetActive(false);

            if (!MouthEditor.gameObject.activeSelf)
                MouthEditor.gameObject.SetActive(true);
        }

		/// <summary>
		/// Currency is checked again because the dialogue's Yes can come later than the click.
		/// After charging, ClickedFinish lets each editor keep its unlocked picks when it is
		/// destroyed, and FreeUpdate = false clears every change flag.
		/// </summary>
		private void BuySelectedContent ()
		{
			if (PlayerData.GetInstance().Currency >= TotalPrice)
			{
				EyeEditor.BuyCurrent ();
				PatternEditor.BuyCurrent ();
				SkinEditor.BuyCurrent ();
				ExtraEditor.BuyCurrent ();
				MouthEditor.BuyCurrent ();
				EyeEditor.ClickedFinish = true;
				PatternEditor.ClickedFinish = true;
				SkinEditor.ClickedFinish = true;
				ExtraEditor.ClickedFinish = true;
                MouthEditor.ClickedFinish = true;

                FreeUpdate = false;
			}
		}

		private void ClickOnBuy ()
		{
			SoundManager.GetInstance().Play("ButtonClick");

			int price = TotalPrice;

            // Pressing the button in the PickUnderwear tutorial state advances it to SelectContent
            // before the branch below runs.
            if (ApplicationData.IsTutorial && MonoSingletonPersistent<AppData.Tutorial>.Instance.CurrentState == TutorialState.PickUnderwear)
            {
                MonoSingletonPersistent<AppData.Tutorial>.Instance.CurrentState = TutorialState.SelectContent;
            }

            // A free change only clears the flags. The next FixedUpdate then sees price 0 and
            // FreeUpdate false and shows "Finish", so a second click leaves.
            if (FreeUpdate)
			{
                FreeUpdate = false;
			}else
            if (price > 0)
			{
				if (PlayerData.GetInstance().Currency >= price)
				{
					if (_dialogue == null)
					{
						_dialogue = Dialogue.AskPlayer("ARE-YOU-SURE?");
						_dialogue.OnYes += BuySelectedContent;
					}
				}
				else if (_dialogue == null)
				{
					_dialogue = Dialogue.Notify("NOT-ENOUGH-COINS");
				}
			}
			else
			{
				// Nothing to pay, so every editor is marked finished before the Home place is
				// loaded.
				EyeEditor.ClickedFinish = true;
				PatternEditor.ClickedFinish = true;
				SkinEditor.ClickedFinish = true;
                ExtraEditor.ClickedFinish = true;
                MouthEditor.ClickedFinish = true;

                ContentHandler.Instance.LoadPlaceWithTranslation("Home");
			}
		}

		/// <summary>
		/// Sums the pattern, eye, skin and extra editors; for example, 50 + 0 + 20 + 0 gives 70.
		/// </summary>
		private int TotalPrice
		{
			get
			{
				int price = 0;
				price += PatternEditor.TotalCost;
				price += EyeEditor.TotalCost;
				price += SkinEditor.TotalCost;
				price += ExtraEditor.TotalCost;

				return price;
			}
		}

		/// <summary>
		/// True only when the selection is free and at least one of four editors changed. The
		/// setter writes the same value into all four flags.
		/// </summary>
		private bool FreeUpdate
        {
            get { return TotalPrice == 0 && (PatternEditor.WasUpdate || EyeEditor.WasUpdate || SkinEditor.WasUpdate || ExtraEditor.WasUpdate); }
            set
            {
                PatternEditor.WasUpdate = value;
                EyeEditor.WasUpdate = value;
                SkinEditor.WasUpdate = value;
                ExtraEditor.WasUpdate = value;
            }
        }

        /// <summary>
        /// Starts one coroutine per editor, and each picks an already unlocked entry at random.
        /// </summary>
        public void RandomizeFromUnlocked()
        {
            StartCoroutine(PatternEditor.SelectFreeRandom());
            StartCoroutine(EyeEditor.SelectFreeRandom());
            StartCoroutine(SkinEditor.SelectFreeRandom());
            StartCoroutine(ExtraEditor.SelectFreeRandom());
        }

        /// <summary>
        /// Shows or hides four editors after waiting the given number of seconds.
        /// </summary>
        private System.Collections.IEnumerator ActiveEditors(bool active, float time)
        {
            yield return new WaitForSeconds(time);
            EyeEditor.gameObject.SetActive(active);
            SkinEditor.gameObject.SetActive(active);
            PatternEditor.gameObject.SetActive(active);
            ExtraEditor.gameObject.SetActive(active);

        }

    }
}
