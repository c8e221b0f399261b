using Game.Code.Core.AppData;

namespace Game.Code.Core.Content.ShopItems
{
    /// <summary>
    /// Hospital medicine, a consumable: always unlocked, and a tap buys one more. Buff is added to
    /// the stat buffType names; Amount, the number owned, is kept on the asset itself.
    /// </summary>
    public class Medicine : ShopItem
    {
        public enum Category
        {
            Medicine,
            Elixir,
            Elixier,
            Vitamin
        }

        public enum BuffType
        {
            Health,
            Fun,
            Hunger
        }

        public Category category;
        public BuffType buffType;
        public int Buff;
        public int Amount;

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
