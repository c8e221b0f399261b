/*
 * Shows one shop product as a tappable tile. Assigning item builds the product picture and the
 * name and price/effect text, while Awake creates any missing text labels and then reapplies the
 * serialized item. FixedUpdate keeps the tile in step with the player's data: it greys out
 * unaffordable locked items and shows owned amounts or a minigame countdown. Update eases the
 * tile's colour toward the chosen target. A tap either unlocks a locked item through PlayerData or
 * plays a click sound and runs the item's action.
 */
using Game.Code.Core.Content;
using Game.Code.Core.Content.Places;
using Game.Code.Core.Content.Places.Games;
using Game.Code.Core.Content.ShopItems;
using Game.Code.Core.AppData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game.Code.Core;
using UnityEngine;
using SoundEffects;
namespace Game.Code.Core.UI.UIScripts.Table 
{
    // Zobrazení produktu v TableShop
    // Tady je nastaven produkt, zobrazen a reaguje na dotyk
    public class TableTile : MonoBehaviour
    {
        [SerializeField]
        private ShopItem _item;

        /// <summary>
        /// _color is the colour currently drawn, _targetColor is where Update eases it, and
        /// _baseColor is the sprite's starting colour, which is restored when the item is
        /// affordable.
        /// </summary>
        private Color _color;
        private Color _targetColor;
        private Color _baseColor;

        private tk2dSlicedSprite _slicedSprite;

        public tk2dSprite HungerIcon;
        public tk2dSprite FunIcon;
        public tk2dSprite HealthIcon;
        public tk2dSprite CoinIcon;

        // Produktová fotka
        public MeshFilter _icon;

        // Texty
        public tk2dTextMesh _itemNameLabel;
        public tk2dTextMesh _priceLabelMesh;
        public tk2dTextMesh _amountLabel;

        // Produkt
        public ShopItem item
        {
            get { return _item; }
            set
            {
                _item = value;
                
                // Null clears the field but leaves the previous picture and labels as they were.
                if (_item == null) return;

                /** Nastavení fotky produktu **/
                _icon.mesh = MeshConstructor.GenMeshForTexture(_item.representation);
				// The mesh is generated to fit the item's texture, and the texture is then written
				// to the material only when it differs.
				_icon.renderer.material = MaterialHandler.GetInstance().defaultMaterial;
                if (_icon.renderer.sharedMaterial.mainTexture != _item.representation)
                    _icon.renderer.sharedMaterial.mainTexture = _item.representation;

                /** Nastavení textu produktu **/
                if (_itemNameLabel != null)
                {
                    _itemNameLabel.text = _item.ItemName;
                    _itemNameLabel.Commit(); // nutné refreshnout tk2dTextMesh
                }

				if (_item is Minigame || _item is InAppObject)
					_priceLabelMesh.gameObject.SetActive(false);
				
				if (_priceLabelMesh != null)
				{
					// A price of zero leaves the price label's visibility and text unchanged.
					if (_item.price != 0)
					{
						if (_item is Minigame || _item is InAppObject)
							_priceLabelMesh.gameObject.SetActive(false);
						else
						{
							_priceLabelMesh.gameObject.SetActive(true);
							// statusText holds the buff followed by a space for Food and Medicine,
							// and stays empty for other item types.
							string statusText = String.Empty;
							if (_item is Food) { statusText = (item as Food).Buff + " "; HungerIcon.gameObject.SetActive(true); }
							if (_item is Medicine)
							{
								statusText = (item as Medicine).Buff + " ";
                            // For Medicine, buffType picks which icon to show; each case only
                            // switches an icon on, and none are switched off here.
                            switch (((Medicine) item).buffType)
                            {
                                case Medicine.BuffType.Fun:
                                    FunIcon.gameObject.SetActive(true);
                                    break;
                                case Medicine.BuffType.Hunger:
                                    HungerIcon.gameObject.SetActive(true);
                                    break;
                                case Medicine.BuffType.Health:
                                    HealthIcon.gameObject.SetActive(true);
                                    break;
                            }
                            }
                            CoinIcon.gameObject.SetActive(true);
						    // Example: a price of 20 and a Food buff of 5 give "20" on the first
						    // line and "+5 " on the second; other item types get just "+" on the
						    // second line.
						    _priceLabelMesh.text = String.Empty + _item.price + "\n+" + statusText;
                        _priceLabelMesh.Commit(); // nutné refreshnout tk2dTextMesh
                    }
                }
				}
            }
        }

        [UsedImplicitly]
        private void Awake()
        {
            _slicedSprite = GetComponent<tk2dSlicedSprite>();
            _baseColor = _slicedSprite.color;
            _targetColor = _baseColor;
            _color = _targetColor;
            // Routes the tk2dUIItem's messages to this GameObject so that they reach this
            // component.
            GetComponent<tk2dUIItem>().sendMessageTarget = gameObject;

            // Each missing label is created as a half-scale child on the tile's layer, using the
            // global UI font and nudged to z -0.01, each at its own local offset: price at the
            // centre, name above it, amount at the upper right.
            if (_priceLabelMesh == null)
            {
                GameObject go = new GameObject("Price label");
                go.transform.parent = transform;
                go.transform.localPosition = new Vector3(0, 0, -0.01f);
                go.AddComponent("tk2dTextMesh");
                go.transform.localScale = Vector3.one /2;
                go.layer = gameObject.layer;
                _priceLabelMesh = go.GetComponent<tk2dTextMesh>();
                _priceLabelMesh.font = UIController.Instance.globalFont.data;
                _priceLabelMesh.scale = Vector3.one;
                _priceLabelMesh.enabled = true;
            }
            
            if (_itemNameLabel == null)
            {
                GameObject go = new GameObject("Name label");
                go.transform.parent = transform;
                go.transform.localPosition = new Vector3(0, 0.25f, -0.01f);
                go.AddComponent("tk2dTextMesh");
                go.transform.localScale = Vector3.one /2;
                go.layer = gameObject.layer;
                _itemNameLabel = go.GetComponent<tk2dTextMesh>();
                _itemNameLabel.font = UIController.Instance.globalFont.data;
                _itemNameLabel.scale = Vector3.one;
                _itemNameLabel.enabled = true;
            }

            if (_amountLabel == null)
            {
                GameObject go = new GameObject("Amount label");
                go.transform.parent = transform;
                go.transform.localPosition = new Vector3(0.23f, 0.2f, -0.01f);
                go.AddComponent("tk2dTextMesh");
                go.transform.localScale = Vector3.one /2;
                go.layer = gameObject.layer;
                _amountLabel = go.GetComponent<tk2dTextMesh>();
                _amountLabel.font = UIController.Instance.globalFont.data;
                _amountLabel.scale = Vector3.one;
                _amountLabel.enabled = true;
            }

            // Runs the item setter again now that the labels exist, so a product set in the
            // inspector is displayed.
            item = _item;
        }

        private void Update()
        {
            // Each frame closes a tenth of the remaining RGB gap and stops once the RGB distance
            // is 0.01 or less; alpha is never changed. Example: a channel at 1 heading to 0.25
            // becomes 0.925 after one frame.
            if (Vector3.Distance(new Vector3(_color.r, _color.g, _color.b), new Vector3(_targetColor.r, _targetColor.g, _targetColor.b)) > 0.01f)
            {
                _color.r += (_targetColor.r - _color.r) / 10f;
                _color.g += (_targetColor.g - _color.g) / 10f;
                _color.b += (_targetColor.b - _color.b) / 10f;
                _slicedSprite.color = _color;
            }
        }

        private void FixedUpdate()
        {
            if (item != null)
            {
                // An item priced above the player's currency turns grey only while locked; an
                // unlocked one keeps whatever target it had. An affordable item returns to the
                // base colour.
                if (item.price > PlayerData.GetInstance().Currency)
                {
                    if (!item.unlocked)
                        _targetColor = new Color(0.25f, 0.25f, 0.25f);
                }
                else
                {
                    _targetColor = _baseColor;
                }
            }

            if (_amountLabel != null)
            {
                // amount is read from the matching entry in the bought food or medicine list,
                // which is found with Contains and IndexOf.
                int amount = 0;
                if (item != null)
                {
                    if (item is Food && PlayerData.GetInstance().BoughtFood.Contains(item as Food))
                        amount = PlayerData.GetInstance().BoughtFood[PlayerData.GetInstance().BoughtFood.IndexOf(item as Food)].amount;
                    if (item is Medicine && PlayerData.GetInstance().BoughtMedicine.Contains(item as Medicine))
                        amount = PlayerData.GetInstance().BoughtMedicine[PlayerData.GetInstance().BoughtMedicine.IndexOf(item as Medicine)].Amount;
                    if (item is Minigame)
                    {
                        Minigame minigame = item as Minigame;
                        string text = string.Empty;
                        // The remaining time shows only its nonzero parts; for example, 1 h 0 m 5
                        // s becomes "1h 5s". Zero or negative time gives an empty label.
                        if (minigame.tsdifference.TotalSeconds > 0)
                        {
                            if (minigame.tsdifference.Hours > 0) text += minigame.tsdifference.Hours + "h "; 
                            if (minigame.tsdifference.Minutes > 0) text += minigame.tsdifference.Minutes + "m "; 
                            if (minigame.tsdifference.Seconds > 0) text += minigame.tsdifference.Seconds + "s";
                        }
                        // The label is rebuilt only when the text changes, not on every physics
                        // step.
                        if (!_amountLabel.text.Equals(text))
                        {
                            _amountLabel.text = text;
                            _amountLabel.ForceBuild();
                        }
                    }
                }
                // A zero amount leaves the label text as it was.
                if (amount != 0 && _amountLabel.text != amount + "x")
                    _amountLabel.text = amount + "x";
            }
        }

        private void OnClick()
        {
            // Flashes the tile white; Update then eases the colour back to the current target.
            _color = Color.white;
            // Locked items go to PlayerData.UnlockItem with no sound or action; only unlocked ones
            // play the click and run OnAction.
            if (!item.unlocked)
                PlayerData.GetInstance().UnlockItem(item);
            else
            {
                SoundManager.GetInstance().Play("ButtonClick");
                item.OnAction();
            }
        }

        private IEnumerator resetColor()
        {
            // After one second, sets the target colour back to the base colour.
            yield return new WaitForSeconds(1f);
            _targetColor = _baseColor;
        }
    }
}
