/*
 * Fills one row of the in-app shop from an InAppObject: the coin count, an action or price label,
 * FREE or BUY, and a no-ads note. Setting InApp is the only thing that refreshes the labels, so it
 * needs a non-null value. Action only raises a flag; Update performs the action on the next frame.
 */
using System;
using Game.Code.Core.Content.ShopItems;
using UnityEngine;

namespace Game.Code.Core.UI.UIScripts.Table
{
	public class InAppContent : MonoBehaviourAG
	{
		InAppObject inAppObject;
		[SerializeField] tk2dTextMesh coinsLabel;
		[SerializeField] tk2dTextMesh extraLabel;
		[SerializeField] tk2dTextMesh priceLabel;
		[SerializeField] tk2dTextMesh todoLabel;
		
		public InAppObject InApp
		{
			set
			{
				inAppObject = value;
				UpdateContent();
			}
		}
		
		void UpdateContent()
		{

			// Fortumo entries show a fixed word in place of an amount.
			if (inAppObject.Action == InAppObject.RequiredAction.fortumo)
			{
				coinsLabel.text = "Coins";
			}
			else
			{
				coinsLabel.text = inAppObject.CoinAmount+"";	
			}
			
			
			
			switch (inAppObject.Action)
			{
				case InAppObject.RequiredAction.None:
					// With no action, the price is shown in the localization currency, stored in
					// hundredths, e.g. Eur 199 shows "1.99 EUR". A zero price leaves the label as
					// it was.
					if (MonoSingletonPersistent<Localization>.Instance.Currency == "EUR")
					{
						if (inAppObject.Eur > 0)
						{
							todoLabel.text = (inAppObject.Eur / 100f) + " EUR";
						}
					}
					else
					{
						if (inAppObject.Usd > 0)
						{
							todoLabel.text = (inAppObject.Usd/100f) + " USD";
						}
					}
					break;
				default:
					// Any other action uses the price label's font for its text.
					todoLabel.font = priceLabel.font;
					todoLabel.ForceBuild();
					break;
			}
			
			if (inAppObject.Action == InAppObject.RequiredAction.LikeOnFacebook)
			{
				todoLabel.text = "DO-LIKE-ON-FB";
			}
			
			if (inAppObject.Action == InAppObject.RequiredAction.fortumo)
			{
				todoLabel.text = "MOBILE-PAYMENT";
			}
			
			if (inAppObject.Action == InAppObject.RequiredAction.FollowOnTwitter)
			{
				todoLabel.text = "DO-TWITTER-FOLLOW";
			}
			
			if (inAppObject.Action == InAppObject.RequiredAction.TurnOnNotifications)
			{
				todoLabel.text = "DO-ON-NOTIFICATIONS";
			}
			
			if (inAppObject.Action == InAppObject.RequiredAction.InputPromoCode)
			{
				todoLabel.text = "DO-PROMOCODE";
			}

			// FREE only when both prices are zero.
			if (inAppObject.Eur == 0 && inAppObject.Usd == 0)
			{
				priceLabel.text = "FREE";
			}
			else
			{
				priceLabel.text = "BUY";
			}
			
			string extraLabelText = string.Empty;
			// Each AdRemoval reward appends the note, so a repeated reward appends it again.
			foreach (var reward in inAppObject.Rewards)
			{
				if (reward == InAppObject.Reward.AdRemoval)
				{
					extraLabelText += "+ NO-ADS";
				}
			}
			extraLabel.text = extraLabelText;
		}

		bool doAction = false;
		void Update()
		{
			if (doAction)
			{
				// Cleared before the call, so each Action call performs the action once.
				doAction = false;
				if (inAppObject != null)
				{
					inAppObject.OnAction();
				}
			}
		}

		void Action()
		{
			doAction = true;
		}
	}
}
