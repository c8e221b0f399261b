using Game.Code.Core.AppData;

namespace Game.Code.Core.Content.ShopItems
{
    /// <summary>
    /// Restaurant food, a consumable: always unlocked, and a tap buys one more. Buff is the hunger
    /// it stills; amount, the number owned, is kept on the asset itself.
    /// </summary>
    public class Food : ShopItem
    {
        public enum FoodCategory
        {
            Fruit,
            Vegetable,
            FastFood,
            Desert,
            Drink
        }

        public FoodCategory foodCategory;
        public int Buff;
        public int amount;

        public override bool unlocked
        {
            get { return true; }
            set { }
        }

        public override void OnAction()
        {
            PlayerData.GetInstance().BuyItem(this);
        }
    }
}
