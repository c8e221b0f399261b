using UnityEngine;

namespace Game.Code.Core.Content.ShopItems
{
    /// <summary>
    /// An eye, skin or pattern colour of the egg shop.
    /// </summary>
    public class ColorItem : ShopItem
    {
        public Color color;
    }
}
