using UnityEngine;

namespace Game.Code.Core.Content.ShopItems
{
    /// <summary>
    /// Something the player can buy. Unlocking is kept in PlayerPrefs, so the prefab asset and all
    /// its copies share it; a free item is always unlocked.
    /// </summary>
    public class ShopItem : ContentItem
    {
        public int price;

        public virtual bool unlocked
        {
            get { return price <= 0 || PlayerPrefs.GetInt(PlayerPrefsPath() + "unlocked") == 1; }
            set { PlayerPrefs.SetInt(PlayerPrefsPath() + "unlocked", value ? 1 : 0); }
        }

        /// <summary>
        /// What a tap on the unlocked item does: nothing for looks and creatures.
        /// </summary>
        public virtual void OnAction()
        {
        }

        /// <summary>
        /// Key prefix of this item, the same for the prefab asset and its "(Clone)" copies.
        /// </summary>
        protected string PlayerPrefsPath()
        {
            return "shopitems/" + GetType().Name + "-" + ItemName + "/" + name.Replace("(Clone)", string.Empty) + "/";
        }
    }
}
