/*
 * Edits one part of the current egg (eye, skin, pattern or extra), chosen by EdtType, and keeps
 * track of what the player must pay for it. On first Update, GetPrices or ValidateData, LoadData
 * captures the egg's original values, fills the item and color lists from EggColorConfig and
 * overlays a block effect on paid, locked entries. Every Update writes the sliders' selection into
 * PlayerData's CurrentEgg as a live preview, sets WasUpdate on change, and stores the cost of
 * unbought selections in TotalCost. BuyCurrent spends currency on those selections. On destroy and
 * on pause, SaveOriginals reverts what was not bought. On quit, every original value is restored.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Game.Code.Core.AppData;
using Game.Code.Core.Content;
using Game.Code.Core.Content.Characters;
using Game.Code.Core.Content.ShopItems;
using Game.Code.Core.UI.Controlls.Slider;
using GaldaLin.Analytics;
using GaldaLin.Analytics.Implementation;

namespace Game.Code.Core.UI.UIScripts.Shop
{
	public class EggShopEditor : MonoBehaviour
	{
		#region Public Vars
		/// <summary>
		/// Decides which egg fields and which EggColorConfig lists this instance reads and writes.
		/// </summary>
		public 				  EditorType EdtType;
		public ColorSlider colorSlider;
		public IntSlider	  	intSlider;

		public SpriteSlider spriteSlider;
		public tk2dTextMesh priceLabel;

		/// <summary>
		/// Set by the shop. SaveOriginals keeps unlocked selections when it is true and restores
		/// every original when it is false.
		/// </summary>
		public bool ClickedFinish;
		#endregion

		#region Private Vars

		public enum EditorType
		{
			Eye,
			Mouth,
			Skin,
			Pattern,
            Extra
		}

		/// <summary>
		/// Egg values captured by LoadData; they are written back when a selection is cancelled or
		/// not bought.
		/// </summary>
		private int originalId;
		private int originalColor;

		/// <summary>
		/// Indexed directly by slider ids in HasBought*, GetCostOf* and Buy*.
		/// </summary>
		private List<ShopItem> items = new List<ShopItem>();
		private List<ShopItem> colors = new List<ShopItem>();

        /// <summary>
        /// Guards LoadData so the lists are appended only once.
        /// </summary>
        private bool _dataLoaded = false;
        private bool _wasUpdate = false;

        #endregion

        private void LoadData()
        {
            _dataLoaded = true;

            if (EdtType == EditorType.Pattern)
            {
                originalId = PlayerData.GetInstance().CurrentEgg._patternId;
                originalColor = PlayerData.GetInstance().CurrentEgg._patternColor;

                colorSlider.Colors = EggColorConfig.GetInstance().PatternColors;
                items.AddRange(EggColorConfig.GetInstance().patternItems.Cast<ShopItem>());
                colors.AddRange(EggColorConfig.GetInstance().PatternColors.Cast<ShopItem>());
            }

            if (EdtType == EditorType.Extra)
            {
                originalId = PlayerData.GetInstance().CurrentEgg._extraId;
                items.AddRange(EggColorConfig.GetInstance().extraItems.Cast<ShopItem>());
            }

            if (EdtType == EditorType.Eye)
            {
                originalColor = PlayerData.GetInstance().CurrentEgg._eyeBallColor;
                colorSlider.Colors = (EggColorConfig.GetInstance().EyeColors);
                colors.AddRange(EggColorConfig.GetInstance().EyeColors.Cast<ShopItem>());
            }

            if (EdtType == EditorType.Skin)
            {
                originalColor = PlayerData.GetInstance().CurrentEgg._skinColor;
                colorSlider.Colors = (EggColorConfig.GetInstance().SkinColors);
                colors.AddRange(EggColorConfig.GetInstance().SkinColors.Cast<ShopItem>());
            }

            if (colorSlider != null)
            {
                // The color slider starts on the egg's current color.
                colorSlider._selectedId = originalColor;
                // In the tutorial, the color slider receives a lock array of all false, one entry
                // per color.
                if (ApplicationData.IsTutorial)
                {
                    bool[] lockItems = new bool[colors.Count];
                    for (int i = 0; i < lockItems.Length; i++)
                    {
                        lockItems[i] = false;
                    }
                    colorSlider.lockedItems = lockItems;
                }

                // Walks ColorSprites in step with the colors list by index. Each paid color that
                // is not unlocked gets a ContentItemBlock child placed slightly in front; BuyColor
                // later destroys that single child.
                int cnt = 0;
                foreach (var c in colorSlider.ColorSprites)
                {
                    var col = colors[cnt];
                    if (col.price > 0 && col.unlocked == false)
                    {
                        var effect = Prefabs.Load("UI/Effects/ContentItemBlock");
                        effect.transform.parent = c.transform;
                        effect.transform.localPosition = new Vector3(0,0,-0.01f);

                    }
                    cnt++;
                }
            }

            if (spriteSlider != null)
            {
               
                // refs maps an item id to its position in price order. With ids 0, 1 and 2 priced
                // 30, 0 and 10, the order is 1, 2, 0, so refs[1]=0, refs[2]=1 and refs[0]=2.
                var lst = items.OrderBy(o => o.price).ToList();

                int[] refs = new int[lst.Count];
                int cnt = 0;
                foreach (var o in lst)
                {
                    refs[o.getId()] = cnt++;
                }
                spriteSlider.Load(refs);
                spriteSlider._selectedId = originalId;

                if (ApplicationData.IsTutorial)
                {
                    bool[] lockItems = new bool[items.Count];
                    for (int i = 0; i < lockItems.Length; i++)
                    {
                        lockItems[i] = false;
                    }
                    spriteSlider.lockedItems = lockItems;
                }

                int cnt2 = 0;
                foreach (var s in spriteSlider.spriteList)
                {
                    var item = items[cnt2];
                    if (item.price > 0 && item.unlocked == false)
                    {
                        var effect = Prefabs.Load("UI/Effects/ContentItemBlock");
                        effect.transform.parent = s.transform;
                        // Extra items get their block overlay shifted 0.5 down.
                        effect.transform.localPosition = new Vector3(0,EdtType == EditorType.Extra ? -0.5f : 0, -0.01f);

                    }
                    cnt2++;
                }

            }



        }

        /// <summary>
        /// Rewritten by every Update and read by EggShop.TotalPrice.
        /// </summary>
        public int TotalCost { get; set; }

        /// <summary>
        /// SaveOriginals returns true only when PlayerData is null; in that case the egg is not
        /// touched.
        /// </summary>
        public void OnDestroy()
        {
            if (SaveOriginals()) return;

            PlayerData.GetInstance().CurrentEgg.appearanceUpdate = true;
        }

        /// <summary>
        /// Returns true only when PlayerData is gone; otherwise it reverts the egg fields and
        /// returns false.
        /// </summary>
        private bool SaveOriginals()
        {
            if (PlayerData.IsNull) return true;

            // When finished, only parts that are not unlocked revert. For example, a bought
            // pattern with an unbought color keeps its id but gets originalColor back.
            if (ClickedFinish)
            {
                if (EdtType == EditorType.Pattern)
                {
                    if (!HasBoughtId(spriteSlider._selectedId))
                    {
                        PlayerData.GetInstance().CurrentEgg._patternId = originalId;
                    }
                    if (!HasBoughtColor(colorSlider._selectedId))
                    {
                        PlayerData.GetInstance().CurrentEgg._patternColor = originalColor;
                    }
                }

                if (EdtType == EditorType.Extra)
                {
                    if (!HasBoughtId(spriteSlider._selectedId))
                    {
                        PlayerData.GetInstance().CurrentEgg._extraId = originalId;
                    }
                }

                if (EdtType == EditorType.Eye)
                {
                    if (!HasBoughtColor(colorSlider._selectedId))
                    {
                        PlayerData.GetInstance().CurrentEgg._eyeBallColor = originalColor;
                    }
                }

                if (EdtType == EditorType.Skin)
                {
                    if (!HasBoughtColor(colorSlider._selectedId))
                    {
                        PlayerData.GetInstance().CurrentEgg._skinColor = originalColor;
                    }
                }
                
            }
            else
            {
                if (EdtType == EditorType.Pattern)
                {
                    PlayerData.GetInstance().CurrentEgg._patternId = originalId;
                    PlayerData.GetInstance().CurrentEgg._patternColor = originalColor;
                }

                if (EdtType == EditorType.Extra)
                {
                    PlayerData.GetInstance().CurrentEgg._extraId = originalId;
                }

                if (EdtType == EditorType.Eye)
                {
                    PlayerData.GetInstance().CurrentEgg._eyeBallColor = originalColor;
                }
                if (EdtType == EditorType.Skin)
                {
                    PlayerData.GetInstance().CurrentEgg._skinColor = originalColor;
                }
            }

            return false;
        }

        /// <summary>
        /// Loads lazily, then pushes each slider value into the egg only when it differs, so
        /// WasUpdate marks real changes.
        /// </summary>
        private void Update()
		{
            if (!_dataLoaded)
                LoadData();

            int price = 0;

			GetPrices (ref price);

			if (EdtType == EditorType.Eye && PlayerData.GetInstance().CurrentEgg._eyeBallColor != colorSlider._selectedId)
			{
				PlayerData.GetInstance().CurrentEgg._eyeBallColor = colorSlider._selectedId;
			    _wasUpdate = true;
            }

            if (EdtType == EditorType.Skin && PlayerData.GetInstance().CurrentEgg._skinColor != colorSlider._selectedId)
			{
				PlayerData.GetInstance().CurrentEgg._skinColor = colorSlider._selectedId;
			    _wasUpdate = true;
            }

			if (EdtType == EditorType.Pattern)
			{
				if (PlayerData.GetInstance().CurrentEgg._patternColor != colorSlider._selectedId
					|| PlayerData.GetInstance().CurrentEgg._patternId != spriteSlider._selectedId)
				{
					PlayerData.GetInstance().CurrentEgg._patternId = spriteSlider._selectedId;
					PlayerData.GetInstance().CurrentEgg._patternColor = colorSlider._selectedId;
					_wasUpdate = true;
				}
			}

			if (EdtType == EditorType.Extra && PlayerData.GetInstance().CurrentEgg._extraId != spriteSlider._selectedId)
			{
				PlayerData.GetInstance().CurrentEgg._extraId = spriteSlider._selectedId;
                _wasUpdate = true;
            }

			// The per-editor price label is shown only while something unbought is selected.
			if (priceLabel != null)
			{
				if (price != 0)
				{
					priceLabel.gameObject.SetActive (true);
					priceLabel.text =  string.Empty + price;
				}
				else
				{
					priceLabel.gameObject.SetActive (false);
				}
			}

			TotalCost = price;

            // Flags the egg appearance for refresh on every frame, whether or not anything
            // changed.
            PlayerData.GetInstance().CurrentEgg.appearanceUpdate = true;

		}

		private bool HasBoughtId (int id)
		{
			return items[id].unlocked;
		}

		private bool HasBoughtColor (int id)
		{
			return  colors[id].unlocked;
		}

		/// <summary>
		/// Deducts the price, unlocks the item and removes its block overlay when exactly one child
		/// is present. It then pushes an analytics event named by type and id, with the price as
		/// its value.
		/// </summary>
		private void BuyId (int id)
		{
			if (GetCostOfId(id) <= PlayerData.GetInstance().Currency)
			{
				PlayerData.GetInstance().Currency -= GetCostOfId(id);
				items[id].unlocked = true;

			    if (spriteSlider.spriteList[id].transform.childCount == 1)
			    {
                    GameObject.Destroy(spriteSlider.spriteList[id].transform.GetChild(0).gameObject); ;
                }

                AnalyticsEvent contentEvent = new AnalyticsEvent("Bought:Content:" + EdtType+":Item:"+id, items[id].price);
                AutoSerializedAsset<AGAnalytics>.Asset.PushEvent(contentEvent);


            }
		}

		/// <summary>
		/// Like BuyId, but it also skips colors that are already unlocked.
		/// </summary>
		private void BuyColor (int id)
		{
			if (!HasBoughtColor(id) && GetCostOfColor(id) <= PlayerData.GetInstance().Currency)
			{
				PlayerData.GetInstance().Currency -= GetCostOfColor(id);
				colors[id].unlocked = true;

			    if (colorSlider.ColorSprites[id].transform.childCount == 1)
			    {
			        GameObject.Destroy(colorSlider.ColorSprites[id].transform.GetChild(0).gameObject); ;
			    }
                AnalyticsEvent contentEvent = new AnalyticsEvent("Bought:Content:" + EdtType + ":Color:" + id, colors[id].price);
                AutoSerializedAsset<AGAnalytics>.Asset.PushEvent(contentEvent);
            }
		}

		private int GetCostOfId (int id)
		{
			return items[id].price;
		}

		private int GetCostOfColor (int id)
		{
			return  colors[id].price;
		}

		/// <summary>
		/// Adds to price the cost of the selected color and item when they are not unlocked. A
		/// selection of -1 is first moved to 0. Example: a locked color at 15 and an unlocked item
		/// at 40 add 15.
		/// </summary>
		private void GetPrices (ref int price)
		{
		    if (!_dataLoaded)
		        LoadData();

			if (colorSlider != null && colors.Count > 0)
			{
				   if (colorSlider._selectedId == -1)
					  colorSlider._selectedId = 0;

					if (!HasBoughtColor (colorSlider._selectedId))
					{
						price += GetCostOfColor(colorSlider._selectedId);
					}
			}
						
			if (spriteSlider != null && items.Count > 0)
			{
				  if (spriteSlider._selectedId == -1)
						spriteSlider._selectedId = 0;

					if (!HasBoughtId (spriteSlider._selectedId))
					{
						price += GetCostOfId(spriteSlider._selectedId);
					}
				
			}


		}

		/// <summary>
		/// Loads data first, so a call made before any Update still sees filled lists and
		/// selections.
		/// </summary>
		public void BuyCurrent ()
		{
			ValidateData ();

			if (EdtType == EditorType.Pattern)
			{
				if (!HasBoughtId (spriteSlider._selectedId))
				{
					BuyId (spriteSlider._selectedId );
				}

				if (!HasBoughtColor (colorSlider._selectedId))
				{
					BuyColor (colorSlider._selectedId );
				}
			}

            if (EdtType == EditorType.Extra)
            {
                if (!HasBoughtId(spriteSlider._selectedId))
                {
                    BuyId(spriteSlider._selectedId);
                }
            }

            if (EdtType == EditorType.Eye)
            {
                if (!HasBoughtColor(colorSlider._selectedId))
                {
                    BuyColor(colorSlider._selectedId);
                }
            }

            if (EdtType == EditorType.Skin)
            {
                if (!HasBoughtColor(colorSlider._selectedId))
                {
                    BuyColor(colorSlider._selectedId);
                }
            }

            // After buying, the per-editor price label is hidden.
            if (priceLabel != null)
				priceLabel.gameObject.SetActive (false);
		}

        /// <summary>
        /// Waits 0.1 s, then draws random indices until it hits an unlocked color and an unlocked
        /// item. The loop continues only while it draws locked entries. It then calls Update
        /// directly, so the egg and TotalCost reflect the pick at once.
        /// </summary>
        public System.Collections.IEnumerator SelectFreeRandom()
        {
            ValidateData();
            yield return new WaitForSeconds(0.1f);

            if (colors != null && colors.Count > 0)
            {
                bool found = false;
                while (!found)
                {
                    var id = Random.Range(0, colorSlider.Colors.Count);
                    if (HasBoughtColor(id))
                    {
                        colorSlider._selectedId = id;
                        found = true;
                        break;
                    }
                }
            }

            if (items != null && items.Count > 0)
            {
                Debug.Log("edt sprite count: " + spriteSlider.spriteList.Count + " / " + EdtType);
                bool found = false;
                while (!found)
                {
                    var id = Random.Range(0, spriteSlider.spriteList.Count);
                    if (HasBoughtId(id))
                    {
                        spriteSlider._selectedId = id;
                        found = true;
                        break;
                    }
                }
            }
            
            Update();
        }

        private void ValidateData()
        {
            if (!_dataLoaded)
                LoadData();
        }


        #region Observers

        #region Observers
        /// <summary>
        /// Pausing reverts unbought parts; the next Update writes the slider selection back, since
        /// it then differs from the egg.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
                SaveOriginals();
        }

        /// <summary>
        /// Quitting restores the originals regardless of ClickedFinish.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (EdtType == EditorType.Pattern)
            {
                PlayerData.GetInstance().CurrentEgg._patternId = originalId;
                PlayerData.GetInstance().CurrentEgg._patternColor = originalColor;
            }

            if (EdtType == EditorType.Extra)
            {
                PlayerData.GetInstance().CurrentEgg._extraId = originalId;
            }

            if (EdtType == EditorType.Eye)
            {
                PlayerData.GetInstance().CurrentEgg._eyeBallColor = originalColor;
            }

            if (EdtType == EditorType.Skin)
            {
                PlayerData.GetInstance().CurrentEgg._skinColor = originalColor;
            }
        }

        #endregion

        /// <summary>
        /// Set by Update on a change and cleared by EggShop through its FreeUpdate setter.
        /// </summary>
        public bool WasUpdate
        {
            get { return _wasUpdate; }
            set { _wasUpdate = value; }
        }

        #endregion
    }
}
