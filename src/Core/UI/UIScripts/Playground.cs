using System.Collections.Generic;
using Game.Code.Core.Content.Places;
using Game.Code.Core.Content.Places.Games;
using Game.Code.Core.Content.ShopItems;
using Game.Code.Core.UI.UIScripts.Table;
using SoundEffects;
using UnityEngine;

namespace Game.Code.Core.UI.UIScripts
{
    /// <summary>
    /// The playground place. games holds the minigame prefab assets themselves, not copies: a tile
    /// loads the place "Games/" + the asset's name.
    /// </summary>
    public class Playground : Place
    {
        [SerializeField]
        private List<Minigame> games = new List<Minigame>();

        /// <summary>
        /// One tab per minigame category, in the order the categories first appear in games.
        /// </summary>
        public void OpenGames()
        {
            SoundManager.GetInstance().Play("ButtonClick");
            var ts = TableShop.OpenTableShop("Playground");
            var categories = new List<Minigame.Category>();
            foreach (var game in games)
            {
                if (!categories.Contains(game.category))
                {
                    categories.Add(game.category);
                }
            }
            foreach (var category in categories)
            {
                var items = new List<ShopItem>();
                foreach (var game in games)
                {
                    if (game.category == category)
                    {
                        items.Add(game);
                    }
                }
                ts.AddCategory(category.ToString(), items);
            }
        }
    }
}
