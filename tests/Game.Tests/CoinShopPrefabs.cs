using System.Collections.Generic;
using Example;
using Game.Code.Core.Content.ShopItems;
using Game.Code.Core.UI.Controlls;
using Game.Code.Core.UI.UIScripts.Table;
using UnityEngine;
using Act = Game.Code.Core.Content.ShopItems.InAppObject.RequiredAction;

namespace Game.Tests
{
	/// <summary>
	/// The coin shop prefab (Singletons/InAppTableShop) with its row template, its offers, and the
	/// buttons that reach it. Build after the launch, as the field assets belong to its scene.
	/// </summary>
	public static class CoinShopPrefabs
	{
		/// <summary>An offer; prices in hundredths, product the store id.</summary>
		public static InAppObject Offer(string name, Act action, int coins, int eur = 0, int usd = 0, string product = null, bool noAds = false)
		{
			var offer = OpeningScene.FieldAsset(name).AddComponent<InAppObject>();
			OpeningScene.Set(offer, "_name", name.ToUpperInvariant());
			offer.Action = action;
			offer.CoinAmount = coins;
			offer.Eur = eur;
			offer.Usd = usd;
			offer.ProductId = product;
			if (noAds)
			{
				offer.Rewards.Add(InAppObject.Reward.AdRemoval);
			}
			return offer;
		}

		/// <summary>
		/// One offer of each kind: a null entry, three store packs (the last with no ads), the four free
		/// actions (notifications with no ads), a fortumo offer and a like offer taken before.
		/// </summary>
		public static List<InAppObject> Offers()
		{
			var taken = Offer("Like2", Act.LikeOnFacebook, 700);
			taken.unlocked = true;
			return new List<InAppObject>
			{
				null,
				Offer("Pack4k", Act.None, 4000, 99, 99, "coins4k"),
				Offer("Pack9k", Act.None, 9000, 199, 249, "coins9k"),
				Offer("Pack400k", Act.None, 400000, 4999, 4999, "coins400k", true),
				Offer("Like", Act.LikeOnFacebook, 500),
				Offer("Follow", Act.FollowOnTwitter, 600),
				Offer("Notify", Act.TurnOnNotifications, 300, noAds: true),
				Offer("Promo", Act.InputPromoCode, 1000),
				Offer("Mobile", Act.fortumo, 4000, 199, 199, "coins4k"),
				taken
			};
		}

		/// <summary>
		/// The shop root with a Close button and a Table holding the row template, whose tap sends
		/// Action to itself.
		/// </summary>
		public static InAppTableShop CoinShop(List<InAppObject> offers)
		{
			var root = OpeningScene.Prefab("Singletons/InAppTableShop");
			var row = OpeningScene.Node("Row", OpeningScene.Node("Table", root));
			row.transform.localPosition = new Vector3(0, 1, 0);
			var content = row.AddComponent<InAppContent>();
			foreach (var label in new[] { "coinsLabel", "extraLabel", "priceLabel", "todoLabel" })
			{
				OpeningScene.Set(content, label, OpeningScene.Label(row, label));
			}
			OpeningScene.Button(row, "Action", row);
			var shop = root.AddComponent<InAppTableShop>();
			shop.PrefabContent = content;
			shop.objects = offers;
			OpeningScene.Button(OpeningScene.Node("Close", root), "Close", root);
			return shop;
		}

		/// <summary>A scene button bound to a SimpleButton handler, as the UI's coin counter is.</summary>
		public static tk2dUIItem SimpleButton(string handler)
		{
			var go = OpeningScene.Node(handler, null);
			go.AddComponent<SimpleButton>();
			return OpeningScene.Button(go, handler, go);
		}
	}
}
