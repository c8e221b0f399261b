/*
 * Checks the coin shop and purchases. The shop built by CoinShop lists offers priced in the
 * current region's currency. Paid offers send requests through AGInApp and MpUtils but grant coins
 * only when a purchase is reported. Free offers grant once and then drop off the list, and ads are
 * off in the egg shop and on at Home. InRegion swaps CultureInfo.CurrentCulture to change the
 * region the shop reads, and OpenShop clicks the coin counter and waits a frame for the rows.
 * Coins and ad removal are checked again after another Launch to show that they persist.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Example;
using Game.Code.Core.Content.Places.Home;
using Game.Code.Core.UI.UIScripts.Dialogues;
using Game.Code.Core.UI.UIScripts.Table;
using Libs.InAppPurchases;
using mp;
using UnityEngine;
using Xunit;
using static Game.Tests.CoinShopPrefabs;

namespace Game.Tests
{
	public class CoinShopTests : GameTest
	{
		private static bool AdShown
		{
			// Ads count as shown while the AdSpace on the ad singleton is enabled.
			get { return AdSingleton.Instance.GetComponent<AdMob.AdSpace>().enabled; }
		}

		/// <summary>Taps the coin counter and lets the shop build its rows.</summary>
		private static InAppContent[] OpenShop()
		{
			SimpleButton("OpenGetCoins").SimulateClick();
			// The frame lets the shop build its InAppContent rows before they are read.
			Engine.Frame();
			return InAppTableShop.Instance.GetComponentsInChildren<InAppContent>().ToArray();
		}

		private static string RowText(InAppContent row)
		{
			// Joins the four labels with "|", an empty label giving an empty field, e.g.
			// "4000|0.99 EUR|BUY|".
			return string.Join("|", new[] { "coinsLabel", "todoLabel", "priceLabel", "extraLabel" }
				.Select(n => row.transform.FindChild(n).GetComponent<tk2dTextMesh>().text));
		}

		/// <summary>Runs act with the current region of the given culture, as the device would report it.</summary>
		private static void InRegion(string culture, Action act)
		{
			var old = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo(culture);
			// Cached culture data is cleared so the region lookup sees the new culture. The
			// finally block restores the old culture and clears again, so no later test runs under
			// the swapped one.
			CultureInfo.CurrentCulture.ClearCachedData();
			try
			{
				act();
			}
			finally
			{
				CultureInfo.CurrentCulture = old;
				old.ClearCachedData();
			}
		}

		[Fact]
		public void GetCoinsListsTheOffersInTheRegionsCurrencyAndComesBackAfterClosing()
		{
			Launch();
			CoinShop(Offers());
			InAppContent[] rows = null;
			InRegion("en-IE", () => rows = OpenShop()); // a euro region that writes 1.99

			Assert.Equal(new[]
			{
				"4000|0.99 EUR|BUY|", "9000|1.99 EUR|BUY|", "400000|49.99 EUR|BUY|+ NO-ADS", "500|DO-LIKE-ON-FB|FREE|",
				"600|DO-TWITTER-FOLLOW|FREE|", "300|DO-ON-NOTIFICATIONS|FREE|+ NO-ADS", "1000|DO-PROMOCODE|FREE|"
			}, rows.Select(RowText));
			// Rows step down from y 1 by 0.45: 1, 0.55, 0.1 and so on down to -1.7.
			Assert.Equal(new[] { 1, 0.55, 0.1, -0.35, -0.8, -1.25, -1.7 }, rows.Select(r => Math.Round(r.transform.localPosition.y, 2)));

			Tap(InAppTableShop.Instance.transform.FindChild("Close").gameObject, 0.1f);
			// Closing destroys the shop. Reopened under en-US, the 9000 offer shows that region's
			// price, 2.49 USD.
			Assert.True(InAppTableShop.IsNull);
			InRegion("en-US", () => rows = OpenShop());
			Assert.Equal("9000|2.49 USD|BUY|", RowText(rows[1]));
		}

		[Fact]
		public void PaidOffersAskTheirPaymentServiceAndOnlyAReportedPurchaseGrantsCoinsAndRemovesAds()
		{
			Launch();
			var offers = Offers();
			CoinShop(offers);
			float coins = Player.Currency;
			// Tapping row 0 asks for coins4k.
			Tap(OpenShop()[0].gameObject, 0.1f);
			offers[8].OnAction(); // the shop lists no fortumo offer

			// Both services record the request, but currency and ads stay unchanged until a
			// purchase is reported.
			Assert.Equal("coins4k", AGInApp.Asset.Purchases.Last());
			Assert.Equal("coins4k", MpUtils.Requests.Last().productName);
			Assert.Equal(coins, Player.Currency);
			Assert.True(AdShown);

			// The reported purchase grants 4000 coins, removes ads and tracks the price through
			// WappierController.
			AGInApp.Asset.ReportPurchase("coins4k");
			Engine.Frame();
			Assert.Equal(coins + 4000, Player.Currency);
			Assert.False(AdShown);
			Assert.Equal("0.99 USD", WappierController.Instance.Tracked.Last());

			// Another Launch keeps both, so they were saved.
			Launch();
			Assert.Equal(coins + 4000, Player.Currency);
			Assert.False(AdShown);
		}

		[Fact]
		public void RefundsAndUnknownProductsGrantNothing()
		{
			Launch();
			float coins = Player.Currency;
			// A refund of coins4k and a purchase of coins1m, which no offer here names, change
			// nothing.
			AGInApp.Asset.ReportRefund("coins4k");
			AGInApp.Asset.ReportPurchase("coins1m");

			Assert.Equal(coins, Player.Currency);
			Assert.False(Player.InAppAdsRemoval);
		}

		[Fact]
		public void FreeOffersGrantTheirCoinsOnceAndLeaveTheShop()
		{
			Launch();
			CoinShop(Offers());
			float coins = Player.Currency;
			var rows = OpenShop();
			// Row 3 is the 500-coin like offer, and its second tap adds nothing. Row 5,
			// notifications, adds 300 and removes ads, making 800 in all after the relaunch.
			Tap(rows[3].gameObject, 0.1f); // like
			Tap(rows[3].gameObject, 0.1f);
			Assert.Equal(coins + 500, Player.Currency);
			Assert.False(Player.InAppAdsRemoval);
			Tap(rows[5].gameObject, 0.1f); // notifications, no ads

			Launch();
			Assert.Equal(coins + 800, Player.Currency);
			Assert.True(Player.InAppAdsRemoval);
			CoinShop(Offers());
			// The two used free offers, 500 and 300, no longer appear.
			Assert.Equal(new[] { "4000", "9000", "400000", "600", "1000" }, OpenShop().Select(r => RowText(r).Split('|')[0]));
		}

		[Fact]
		public void RestorePurchasesFinishesWithNothingRestored()
		{
			Launch();
			float coins = Player.Currency;
			var settings = NavigationPrefabs.SettingsCard().gameObject;
			// A Restore node on the settings card sends RestorePurchasesClick to it.
			var restore = OpeningScene.Button(OpeningScene.Node("Restore", settings), "RestorePurchasesClick", settings);
			var errors = new StringWriter();
			var stderr = Console.Error;
			// Error output is captured to check that restoring logs nothing, and the old writer is
			// put back in finally.
			Console.SetError(errors);
			try
			{
				restore.SimulateClick();
			}
			finally
			{
				Console.SetError(stderr);
			}

			Assert.Equal("", errors.ToString());
			Assert.Equal(coins, Player.Currency);
			Assert.False(Player.InAppAdsRemoval);
		}

		[Fact]
		public void AdsStayOffInTheEggShopAndShowAtHomeWithOnePoster()
		{
			Launch();
			var home = (GameObject)Resources.Load("Content/Places/Home");
			var posters = Enumerable.Range(0, 3).Select(i => OpeningScene.Node("Poster" + i, home)).ToList();
			// Three posters are handed to Home's AdSwitch. Once Home shows with ads on, only one
			// of them is found among the place's transforms.
			OpeningScene.Set(OpeningScene.Node("Ads", home).AddComponent<AdSwitch>(), "Ads", posters);
			Tap("Play");
			Assert.False(AdShown);

			Tap(SelectCreatureDialogue.Instance.DoneButton.gameObject);
			Assert.True(SelectCreatureDialogue.IsNull);
			// Even after the creature choice closes the dialogue, the egg shop shows no ad.
			Assert.False(AdShown);

			Tap(SimpleButton("OpenHome").gameObject);
			Assert.Equal("Home(Clone)", CurrentPlace.name);
			Assert.True(AdShown);
			Assert.Single(CurrentPlace.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("Poster"));
		}
	}
}
