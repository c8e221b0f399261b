/*
 * Makes one collapsible category row in a table shop, holding a list of shop items with one
 * TableTile per item. CategoryManager registers itself and sets targetY every frame. Update lerps
 * the card to its start position plus targetY and scales its content's height between 0 and 1 as
 * the card opens or closes. Opening a card tells the manager, which closes the others;
 * non-openable cards skip the animation and keep their tiles shown.
 */
using System;
using System.Collections.Generic;
using Game.Code.Core.Content.ShopItems;
using SoundEffects;
using UnityEngine;

namespace Game.Code.Core.UI.UIScripts.Table
{
	public class CategoryCard : MonoBehaviour
	{
		public List<ShopItem> items;
		public bool openable = true;
		public CategoryManager categoryManager;
		
		public Transform contentTilesContainer;
		public List<TableTile> tiles;

		public Transform content;
		public tk2dTextMesh title;
		private bool _opened;
		private bool _loaded;

		private Vector3 _initialPosition;
		private float _targetY;

		public bool opened
		{
			get { return _opened; }
			set
			{
				// When set to true, the manager is notified first, then the tiles follow the new
				// state whether or not the card is openable.
				_opened = value;
				if (_opened)
				{
					categoryManager.CategoryWasChanged(this);
				}

				foreach (var tile in tiles)
				{
					tile.gameObject.SetActive(opened);
				}
			}
		}

		public float targetY
		{
			get { return _targetY; }
			set { _targetY = value; }
		}

		void Start()
		{
			// Recorded once; every targetY offset is relative to this start position.
			_initialPosition = transform.localPosition;
			
			if (!_loaded)
			{
				LoadUpTiles();
				_loaded = true;
			}

			if (openable)
			{
				if (content != null)
				{
					// Openable content starts collapsed to zero height.
					content.localScale = new Vector3(1, 0, 1);
				}
			}
		}

		void Update()
		{
			if (!openable)
			{
				return;
			}
			// The lerp factor is 10*dt, e.g. a fifth of the gap per frame at dt 0.02.
			transform.localPosition = Vector3.Lerp(transform.localPosition, 
			                                       new Vector3(_initialPosition.x, _initialPosition.y + _targetY, _initialPosition.z), 
			                                       Timer.unscaledDeltaTime * 10);

			if (content != null)
			{
				if (_opened)
				{
					content.localScale = Vector3.Lerp(content.localScale, Vector3.one, Timer.unscaledDeltaTime * 10);
				}
				else
				{
					content.localScale = Vector3.Lerp(content.localScale, new Vector3(1, 0, 1), Timer.unscaledDeltaTime * 10);
				}
			}
		}

		/// <summary>
		/// Flipping opened already toggles the tiles; this loop sets them again so that
		/// non-openable cards stay visible.
		/// </summary>
		void ExpandOrCollapse()
		{
			opened = !opened;
			
			foreach (var tile in tiles)
			{
				if (openable)
				{
					tile.gameObject.SetActive(opened);
				}
				else
				{
					tile.gameObject.SetActive(true);
				}
			}
		}

		void DragStarted()
		{}

		void DragReleased()
		{}

		private void LoadUpTiles()
		{
			// Tiles are rebuilt only when their count differs from the item count; an equal count
			// keeps the existing tiles even if the items changed.
			if (tiles.Count != items.Count)
			{
				foreach (var tile in tiles)
				{
					Destroy(tile.gameObject);
				}
				tiles.Clear();

				int i = 0;
				foreach (var item in items)
				{
					TableTile tile = Prefabs.Load("UI/Tables/ContentTile").GetComponent<TableTile>();
					tile.transform.localScale = Vector3.one * 1.25f;
					tile.transform.parent = contentTilesContainer;
					// Tiles step 0.4*1.25 = 0.5 along x from -0.8, e.g. the third tile (i = 2)
					// sits at 0.2.
					tile.transform.localPosition = new Vector3(-0.8f + 0.4f * i * tile.transform.localScale.x,
					                                           -0.455f, -0.2f);
					tile.item = item;
					// Tiles of an openable card stay hidden until it is opened.
					tile.gameObject.SetActive(!openable);
					tiles.Add(tile);
					i++;
				}
			}
		}
	}
}
