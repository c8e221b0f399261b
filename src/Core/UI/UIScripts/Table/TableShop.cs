/*
 * Builds a shop window from a prefab. OpenTableShop destroys the previous shop it opened, so
 * through that path only LastestShop is alive. AddCategory either clones one openable category
 * card per call or, for a non-openable template, packs items into cards of 3 or 4 (4 on wider
 * screens), carrying overflow into later cards. On wide screens with an ad, Start places the shop
 * below the ad and stretches it horizontally. Close destroys the shop and closes any
 * MultiOptionDialogue.
 */
using System;
using System.Collections.Generic;
using AdMob;
using Game.Code.Core.Content.ShopItems;
using Game.Code.Core.UI.UIScripts.Dialogues;
using SoundEffects;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game.Code.Core.UI.UIScripts.Table
{
	public class TableShop : MonoBehaviour
	{
		[UsedImplicitly]
		[SerializeField] tk2dTextMesh _title;
		private static TableShop _lastestShop;
		public static TableShop LastestShop{get{return _lastestShop;}}
		
		public static TableShop OpenTableShop(string shopName)
		{

			
			TableShop shop = (Prefabs.Load("UI/Tables/TableShop2")).GetComponent<TableShop>();
				
			shop.Title.text = shopName;
				
			if (_lastestShop != null)
			{
				Destroy(_lastestShop.gameObject);
				// Replacing a shop also hides the in-app shop singleton.
				MonoSingletonPersistent<InAppTableShop>.Instance.gameObject.SetActive(false);
			}
			
			_lastestShop = shop;

			return shop;
		}

		[SerializeField] [UsedImplicitlyAttribute] CategoryCard _prefabCategory;
		[SerializeField] [UsedImplicitlyAttribute] CategoryManager _categoryManager;

		public CategoryManager CatManager
		{
			get { return _categoryManager; }
		}

		public tk2dTextMesh Title
		{
			get { return _title; }
		}

		Vector3 TargetScale;
		
		[UsedImplicitly]
		protected virtual void Awake()
		{
			// The template stays hidden; AddCategory activates its clones.
			_prefabCategory.gameObject.SetActive(false);
		}

		AdMob.AdSpace _ad;
		
		[SerializeField] [UsedImplicitlyAttribute] float _screenRatioMult = 1f;
		
		public void Start()
		{
			float _screenRatio = (float) Screen.width / Screen.height;
			// A ratio above 0.73 counts as wide, e.g. 768x1024 gives 0.75 and scales, while
			// 640x1136 gives about 0.56 and does not.
			bool shouldScale = _screenRatio > 0.73;

			if (MonoSingletonPersistent<AdSingleton>.Instance != null)
			{
				_ad = MonoSingletonPersistent<AdSingleton>.Instance.GetComponent<AdSpace>();
			}
			
			if (_ad != null && shouldScale)
			{
				// Puts the shop's top just below the ad's height in viewport space.
				transform.position =
					MonoSingletonPersistent<GameController>.GetInstance().UiCamera.ViewportToWorldPoint(new Vector3(0,
						1 - _ad.size.y, transform.position.z));
				
				// Stretches the shop by ratio*mult and gives each text mesh the inverse, e.g.
				// ratio 0.75 gives the shop 0.75 and the text about 1.33, so the text keeps its
				// width.
				transform.localScale = new Vector3(1f * ((float)Screen.width / Screen.height) * _screenRatioMult, 1, 1);
				
				foreach (tk2dTextMesh t in this.GetComponentsInChildren<tk2dTextMesh>())
				{
					t.transform.localScale = new Vector3(1f / ((float) Screen.width / Screen.height) / _screenRatioMult, 1, 1);
				}
			}
		}

		public bool EnableSliding
		{
			get { return _categoryManager._dragLimiter._drag.enabled; }
			set { _categoryManager._dragLimiter._drag.enabled = value; }
		}

		/// <summary>
		/// cardLeft is the last card with free slots and itemsLeft holds items that did not fit;
		/// both carry over between AddCategory calls.
		/// </summary>
		CategoryCard cardLeft;
		List<ShopItem> itemsLeft = new List<ShopItem>();

		public void Close()
		{
			if (gameObject != null)
			{
				Destroy(gameObject);
			}
			SoundManager.GetInstance().Play("ButtonClick");

			foreach (var _dialogue in Dialogue.Dialogues)
			{
				if (_dialogue is MultiOptionDialogue)
				{
					_dialogue.Close();
				}
			}
		}
		
		public void AddCategory(string categoryName, List<ShopItem> items)
		{
			// The template's openable flag chooses the layout for every category.
			if (_prefabCategory.openable)
			{
				var category =
					((GameObject)
						Object.Instantiate(_prefabCategory.gameObject, _prefabCategory.transform.position,
							_prefabCategory.transform.rotation)).
						GetComponent<CategoryCard>();

				// The manager offsets the card by its index before it is reparented.
				CatManager.Add(category);
			
				category.transform.transform.parent = _prefabCategory.transform.parent;
				category.items.AddRange(items);
				category.gameObject.SetActive(true);
			
				if (category.openable)
				{
					category.title.text = categoryName;
					category.title.ForceBuild();
				}
			}
			else
			{
				float _screenRatio = (float) Screen.width / Screen.height;
				bool shouldScale = _screenRatio > 0.73;
				
				int countPerCard = shouldScale ? 4 : 3;

				CategoryCard card;

				// A partly filled card from an earlier call is reused first.
				if (cardLeft == null)
				{
					card =
						((GameObject)
							Object.Instantiate(_prefabCategory.gameObject, _prefabCategory.transform.position,
								_prefabCategory.transform.rotation)).
							GetComponent<CategoryCard>();
				}
				else
				{
					card = cardLeft;
				}
				card.transform.transform.parent = _prefabCategory.transform.parent;
				
				if (!CatManager.Has(card))
				{
					CatManager.Add(card);
				}

				List<ShopItem> forRemove = new List<ShopItem>();
				// Earlier overflow is placed before the new items, so items keep their order.
				foreach (var itemLeft in itemsLeft)
				{
					if (card.items.Count < countPerCard)
					{
						card.items.Add(itemLeft);
						forRemove.Add(itemLeft);
					}
				}

				foreach (var obj in forRemove)
				{
					itemsLeft.Remove(obj);
				}
				
				// New items fill the remaining slots and the rest go to overflow, e.g. 3 per card,
				// an empty card and 5 items: 3 go in and 2 are kept.
				for (int i = 0; i < items.Count; i++)
				{
					if (card.items.Count  < countPerCard)
					{
						card.items.Add(items[i]);
					}
					else
					{
						itemsLeft.Add(items[i]);
					}
				}
				card.gameObject.SetActive(true);

				// A card that is not full is kept for the next call.
				if (card.items.Count  < countPerCard)
				{
					cardLeft = card;
				}
				else
				{
					cardLeft = null;
				}
				// Recurses with an empty list to put the overflow into new cards; in the 5-item
				// example it makes a second card with 2 items and keeps it as cardLeft. The
				// category name is not used in this branch.
				if (itemsLeft.Count > 0)
				{
					AddCategory(string.Empty, new List<ShopItem>());
				}
			}
		}
	}
}
