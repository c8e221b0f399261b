/*
 * Builds the table shop and content tile prefabs under their resource paths with every field the
 * shop code reads already wired, so game code that loads them in a test gets working components.
 * Register must run before anything opens a table shop.
 */
using System.Collections.Generic;
using Game.Code.Core.Content.ShopItems;
using Game.Code.Core.UI.Controlls.Slider;
using Game.Code.Core.UI.UIScripts.Table;
using UnityEngine;
using static Example.OpeningScene;

namespace Game.Tests
{
	/// <summary>
	/// The table shop (UI/Tables/TableShop2: title, close button, a sliding CategoryManager with its
	/// DragLimiter and the template CategoryCard) and its tile (UI/Tables/ContentTile).
	/// </summary>
	public static class TablePrefabs
	{
		/// <summary>
		/// openable is copied onto the template card that is set as the shop's _prefabCategory.
		/// </summary>
		public static void Register(bool openable = true)
		{
			var root = Prefab("UI/Tables/TableShop2");
			var slider = Node("Categories", root);
			var drag = slider.AddComponent<tk2dUIDragItem>();
			var limiter = slider.AddComponent<DragLimiter>();
			limiter._drag = drag;
			var manager = slider.AddComponent<CategoryManager>();
			// The lists start empty rather than null, so the shop code can add cards, items and
			// tiles to them.
			manager.cards = new List<CategoryCard>();
			manager._dragLimiter = limiter;

			var cardGo = Node("Category", slider);
			var content = Node("Content", cardGo);
			var card = cardGo.AddComponent<CategoryCard>();
			card.openable = openable;
			card.items = new List<ShopItem>();
			card.tiles = new List<TableTile>();
			card.content = content.transform;
			card.contentTilesContainer = content.transform;
			card.title = Label(cardGo, "Title");
			card.categoryManager = manager;
			// This is the card's ExpandOrCollapse button, the one a tap on a category card
			// triggers.
			Button(cardGo, "ExpandOrCollapse", cardGo);

			var shop = root.AddComponent<TableShop>();
			// Private fields are filled with Set by name, so a renamed field breaks here at run
			// time rather than at compile time.
			Set(shop, "_title", Label(root, "Title"));
			Set(shop, "_prefabCategory", card);
			Set(shop, "_categoryManager", manager);
			Button(Node("Close", root), "Close", root);

			var tile = Prefab("UI/Tables/ContentTile");
			tile.AddComponent<tk2dSlicedSprite>();
			Button(tile, "OnClick", tile);
			var icon = Node("Icon", tile);
			icon.AddComponent<MeshRenderer>();
			var tableTile = tile.AddComponent<TableTile>();
			tableTile._icon = icon.AddComponent<MeshFilter>();
			tableTile.HungerIcon = Icon(tile, "HungerIcon");
			tableTile.FunIcon = Icon(tile, "FunIcon");
			tableTile.HealthIcon = Icon(tile, "HealthIcon");
			tableTile.CoinIcon = Icon(tile, "CoinIcon");
		}

		/// <summary>
		/// Each stat icon starts inactive under the tile, so only the icons the tile turns on are
		/// seen.
		/// </summary>
		private static tk2dSprite Icon(GameObject tile, string name)
		{
			var go = Node(name, tile);
			go.SetActive(false);
			return go.AddComponent<tk2dSprite>();
		}
	}
}
