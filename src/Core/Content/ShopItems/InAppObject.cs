using System.Collections.Generic;
using Game.Code.Core.AppData;
using Libs.InAppPurchases;
using UnityEngine;

namespace Game.Code.Core.Content.ShopItems
{
    /// <summary>
    /// An offer of the coin shop. A paid offer goes to the store or to Fortumo, whose purchase
    /// callback adds the coins; a free one (like, follow, notifications, promo code) gives
    /// CoinAmount once. Eur and Usd are prices in hundredths.
    /// </summary>
    public class InAppObject : ShopItem
    {
        public enum RequiredAction
        {
            None,
            fortumo,
            LikeOnFacebook,
            FollowOnTwitter,
            TurnOnNotifications,
            InputPromoCode
        }

        public enum Reward
        {
            AdRemoval
        }

        public RequiredAction Action;
        public string ProductId;
        public int CoinAmount;
        public int Eur;
        public int Usd;
        public List<Reward> Rewards = new List<Reward>();

        /// <summary>
        /// Offers cost money, not coins, so price says nothing: an offer is unlocked only once its
        /// free reward has been taken, and the coin shop lists it no more.
        /// </summary>
        public override bool unlocked
        {
            get { return PlayerPrefs.GetInt(PlayerPrefsPath() + "unlocked") == 1; }
            set { base.unlocked = value; }
        }

        public override void OnAction()
        {
            if (Action == RequiredAction.None)
            {
                AGInApp.Asset.Purchase(ProductId);
            }
            else if (Action == RequiredAction.fortumo)
            {
                MonoSingletonPersistent<FortumoServices>.Instance.Purchase(ProductId);
            }
            else if (!unlocked)
            {
                PlayerData.Instance.Currency += CoinAmount;
                unlocked = true;
                if (Rewards.Contains(Reward.AdRemoval))
                {
                    PlayerData.Instance.InAppAdsRemoval = true;
                }
                PlayerPrefInterface.savePlayerData();
            }
        }
    }
}
