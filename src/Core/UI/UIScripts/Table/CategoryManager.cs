/*
 * Stacks a shop's category cards vertically, pushing every card below an open one down, and closes
 * the other cards whenever one opens.
 */
using System;
using System.Collections.Generic;
using Game.Code.Core.UI.Controlls;
using Game.Code.Core.UI.Controlls.Slider;
using UnityEngine;

namespace Game.Code.Core.UI.UIScripts.Table
{
	public class CategoryManager : MonoBehaviour
	{
		public List<CategoryCard> cards;
		public DragLimiter _dragLimiter;

		void Start()
		{
			foreach (var card in cards)
			{
				card.categoryManager = this;
			}
		}

		void Update()
		{
			// A card's offset is -0.45 for each open, openable card before it in the list, e.g.
			// with the first card open, every later card moves down 0.45.
			float y = 0;

			foreach (var card in cards)
			{
				card.targetY = y;
				if (card.opened && card.openable)
					y -= 0.45f;
			}
		}

		public void CategoryWasChanged(CategoryCard categoryCard)
		{
			foreach (var card in cards)
			{
				if (card!=categoryCard)
				{
					// Setting opened to false does not call back here, so this loop never
					// recurses.
					card.opened = false;
				}
			}
		}

		public void Add(CategoryCard _newCard)
		{
			cards.Add(_newCard);
			// Shifts the new card down by index*0.25, times 1.8 if not openable, and sets the drag
			// limit's y to index*0.25 (times 1.7) - 1; e.g. an openable card at index 2 moves -0.5
			// and sets the limit to -0.5.
			_newCard.transform.localPosition +=
				new Vector3(0, cards.IndexOf(_newCard)*-0.25f * (_newCard.openable ? 1 : 1.8f), 0);

			if (_dragLimiter != null)
			{
				_dragLimiter.upperRightMax = new Vector3(_dragLimiter.upperRightMax.x, 
				                                         cards.IndexOf(_newCard)*0.25f * (_newCard.openable ? 1 : 1.7f) - 1, 0);
			}
		}

		public bool Has(CategoryCard _newCard)
		{
			return cards.Contains(_newCard);
		}
	}
}
