/*
 * Moves between places through Map clicks, SimpleButton entries, ContentHandler loads and the
 * Escape key, then checks CurrentPlace, the transition animation, the egg's position and the side
 * cards. Start launches, calls PlainPlaces and MapCard from NavigationPrefabs and runs one frame
 * before a test acts. Every test calls it first and reads _map from it. Back presses Escape and
 * runs the engine, 2 s by default, long enough for a transition to finish. Side cards open or
 * close on a drag and release whose direction decides the outcome.
 */
using System;
using Game.Code.Core.Content;
using Game.Code.Core.UI;
using Game.Code.Core.UI.Controlls;
using Game.Code.Core.UI.UIScripts;
using Game.Code.Core.UI.UIScripts.Table;
using UnityEngine;
using Xunit;
using static Example.OpeningScene;
using static Game.Tests.NavigationPrefabs;

namespace Game.Tests
{
	/// <summary>Moving between places, the back key and the side cards.</summary>
	public class NavigationTests : GameTest
	{
		private Map _map;

		private void Start()
		{
			Launch();
			PlainPlaces();
			_map = MapCard();
			Engine.Frame();
		}

		private static void Back(float seconds = 2f)
		{
			Input.PressKey(KeyCode.Escape);
			Engine.Run(seconds);
		}

		private static void Drag(SideCard card, float dx)
		{
			var drag = card.GetComponent<tk2dUIDragItem>();
			drag.SimulateDrag(card.transform.position + new Vector3(dx, 0, 0));
			drag.SimulateRelease();
		}

		[Fact]
		public void MapMovesHomeThroughTheTransitionAndTheEggStandsAtItsAnchor()
		{
			Start();
			((GameObject)Resources.Load("Content/Places/Home")).transform.FindChild("EggPosition").localPosition = new Vector3(0.3f, -0.2f, 0);
			var settings = SettingsCard().GetComponent<SideCard>();
			settings.IsOpened = true;
			var old = CurrentPlace;

			_map.ClickOnHome();
			Engine.Run(0.3f);
			// At 0.3 s the transition animation is playing, the open card has been closed and the
			// old place is still current. By 0.6 s that place is destroyed.
			Assert.True(ContentHandler.Instance.transform.FindChild("Translation").GetComponent<Animation>().isPlaying);
			Assert.False(settings.IsOpened);
			Assert.Same(old, CurrentPlace);
			Engine.Run(0.3f);
			Assert.True(old == null);
			Engine.Run(1f);

			Assert.Equal("Home(Clone)", CurrentPlace.name);
			Assert.Same(ContentHandler.Instance.transform, CurrentPlace.transform.parent);
			Assert.Equal(new Vector3(0.3f, -0.2f, 0), Player.CurrentEgg.transform.position);
		}

		[Fact]
		public void EveryMapAndButtonEntryLoadsItsPlace()
		{
			Start();
			var button = Node("Button", null).AddComponent<SimpleButton>();
			// Each entry is called in turn and given 1.5 s. The expected name is the asset name
			// plus (Clone), which Unity appends to instantiated copies.
			var entries = new (Action, string)[]
			{
				(_map.ClickOnRestaurant, "Restaurant"), (_map.ClickOnHospital, "Hospital"), (_map.ClickOnPlayground, "Playground"),
				(_map.ClickOnEggshop, "EggShop"), (_map.ClickOnHome, "Home"), (button.OpenRestaurant, "Restaurant"),
				(button.OpenHospital, "Hospital"), (button.OpenPlayground, "Playground"), (button.OpenBathroom, "Bathroom"),
				(button.OpenAlbum, "Album"), (button.OpenHome, "Home"),
			};
			foreach (var (entry, place) in entries)
			{
				entry();
				Engine.Run(1.5f);
				Assert.Equal(place + "(Clone)", CurrentPlace.name);
			}
		}

		[Fact]
		public void ARequestDuringATransitionIsDroppedAMissingPlaceBlocksNothingAndButtonsWaitForAnOpenShop()
		{
			Start();
			var button = Node("Button", null).AddComponent<SimpleButton>();
			// A load of an unknown place still lets the Restaurant request that follows go
			// through.
			ContentHandler.Instance.LoadPlaceWithTranslation("Nowhere");
			Engine.Run(2f);
			_map.ClickOnRestaurant();
			Engine.Run(0.2f);
			// Hospital, asked for 0.2 s into the move to Restaurant, is dropped.
			_map.ClickOnHospital();
			Engine.Run(2f);
			Assert.Equal("Restaurant(Clone)", CurrentPlace.name);

			// With the table shop opened here up, these three button requests leave the Restaurant
			// in place, while the Bathroom request made later does load.
			TableShop.OpenTableShop("Menu");
			button.OpenHome();
			button.OpenHospital();
			button.OpenPlayground();
			Engine.Run(2f);
			Assert.Equal("Restaurant(Clone)", CurrentPlace.name);
			button.OpenBathroom();
			Engine.Run(2f);
			Assert.Equal("Bathroom(Clone)", CurrentPlace.name);
		}

		[Fact]
		public void AMinigameHidesItsUiUntilTheNextPlaceAndAPlaceWithoutAnchorParksTheEgg()
		{
			Start();
			var hud = Node("Hud", null);
			// Objects listed in objectsDisabledWhileMinigame are hidden while Quiz is loaded and
			// shown again on the next place.
			UIController.Instance.objectsDisabledWhileMinigame.Add(hud);
			ContentHandler.Instance.LoadPlace("Home");
			Engine.Frame();
			ContentHandler.Instance.LoadPlaceWithTranslation("Games/Quiz");
			Engine.Run(1.5f);
			Assert.False(hud.activeSelf);

			_map.ClickOnRestaurant();
			Engine.Run(1.5f);
			Assert.True(hud.activeSelf);
			// In the Restaurant the egg sits at local (-500, 0, 0).
			Assert.Equal(new Vector3(-500, 0, 0), Player.CurrentEgg.transform.localPosition);
		}

		[Fact]
		public void BackClosesTheCardThenTheShopThenDialoguesAndGoesHome()
		{
			Start();
			ContentHandler.Instance.LoadPlace("Restaurant");
			var notice = Dialogue.Notify("HELLO");
			TableShop.OpenTableShop("Menu");
			_map._card.IsOpened = true;

			// Each Back closes one layer: first the open card, then the table shop, and then the
			// notice together with the move home.
			Back();
			Assert.False(_map._card.IsOpened);
			Assert.True(TableShop.LastestShop != null);
			Back();
			Assert.True(TableShop.LastestShop == null);
			Assert.True(notice != null);
			Assert.Equal("Restaurant(Clone)", CurrentPlace.name);
			Back();
			Assert.True(notice == null);
			Assert.Equal("Home(Clone)", CurrentPlace.name);
		}

		[Fact]
		public void BackFromAMinigameOpensTheGamesListAndFromTheDebugMenuTheMainMenu()
		{
			Start();
			ContentHandler.Instance.LoadPlace("Games/Quiz");
			// Back from a minigame loads the Playground and opens its table shop titled
			// Playground.
			Back();
			Assert.Equal("Playground(Clone)", CurrentPlace.name);
			Assert.Equal("Playground", TableShop.LastestShop.Title.text);

			ContentHandler.Instance.LoadPlace("DebugMenu");
			// From the DebugMenu, two Backs reach the main menu.
			Back();
			Back();
			Assert.Equal("MainMenu(Clone)", CurrentPlace.name);
		}

		[Fact]
		public void BackOnTheMainMenuQuitsAndSaves()
		{
			Start();
			Player.Currency = 777;
			Back(0.1f);

			// Building again from DataPath after a 0.1 s run finds 777, so Back on the main menu
			// wrote the save.
			Build(DataPath);
			Engine.Run(0.5f);
			Assert.Equal(777, Player.Currency);
		}

		[Fact]
		public void ALeftwardReleaseOpensACardAndARightwardOneClosesIt()
		{
			Start();
			var card = _map._card;
			// A small leftward drag opens the card, moving it to x about -0.28 and showing its
			// panel. A rightward drag undoes both.
			Drag(card, -0.1f);
			Engine.Run(2f);
			Assert.True(card.IsOpened);
			Assert.Equal(-0.28125f, card.transform.localPosition.x, 2);
			Assert.True(card.panel.gameObject.activeSelf);

			Drag(card, 0.1f);
			Engine.Run(2f);
			Assert.False(card.IsOpened);
			Assert.Equal(0f, card.transform.localPosition.x, 2);
			Assert.False(card.panel.gameObject.activeSelf);
		}

		[Fact]
		public void OnlyOneCardIsOpenAndCloseCardClosesIt()
		{
			Start();
			var settings = SettingsCard().GetComponent<SideCard>();
			Engine.Frame();
			// Opening a second card closes the one already open.
			Drag(_map._card, -0.1f);
			Drag(settings, -0.1f);
			Assert.False(_map._card.IsOpened);
			Assert.True(settings.IsOpened);

			settings.CloseCard();
			Assert.False(settings.IsOpened);
		}

		[Fact]
		public void ACardRemovesItselfWhenThereIsNoEgg()
		{
			Start();
			// Clearing the private _currentEgg through Set makes the map card destroy itself by
			// the next frame. Unity's == null covers the destroyed object.
			Set(Player, "_currentEgg", null);
			Engine.Frame();
			Assert.True(_map == null);
		}
	}
}
