/*
 * Drives the game through the GameTest helpers and checks the egg-to-creature path: the egg chosen
 * in the tutorial hatches once boosted time passes two days, the hatched dialogue leads into the
 * album, the album colours each entry by its state, and the photo button saves a PNG under
 * DataPath and opens a ScreenShotViewer. Most tests start from ChooseCreature0, and prefabs are
 * registered before Play is tapped. Engine.Run advances simulated time so that timed effects have
 * finished before the asserts read them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.Code.Core.AppData;
using Game.Code.Core.AppData.Data;
using Game.Code.Core.Content;
using Game.Code.Core.Content.Characters;
using Game.Code.Core.Content.Places.Album;
using Game.Code.Core.Content.ShopItems;
using Game.Code.Core.UI.UIScripts;
using Game.Code.Core.UI.UIScripts.Atlas;
using Game.Code.Core.UI.UIScripts.Dialogues;
using Game.Code.Core.UI.UIScripts.ScreenShots;
using Game.Code.Core.UI.UIScripts.Table;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Hatching the egg, the album of creatures and taking photos of them.</summary>
	public class AlbumTests : GameTest
	{
		/// <summary>
		/// Seconds in one day; the TimeBoost values below are built from it.
		/// </summary>
		private const float Days = 86400f;

		/// <summary>A new player's first Play with the tutorial's creature 0 taken, in the egg shop.</summary>
		private void ChooseCreature0()
		{
			Launch();
			// Done before tapping Play, as in every test here that goes past the main menu.
			ShopAndAlbumPrefabs.Register();
			Tap("Play");
			// Confirms the tutorial's pick, so creature 0 is the one this egg will hatch.
			Tap(SelectCreatureDialogue.Instance.DoneButton.gameObject);
		}

		private static Transform HatchedDialogue(Egg egg)
		{
			// Looks under the egg for the clone name Unity gives the dialogue prefab; null means
			// the dialogue is not shown.
			return egg.transform.FindChild("EggHasHatchedDialogue(Clone)");
		}

		[Fact]
		public void TheHatchedCreatureIsShownAndItsTapLeadsThroughTheAlbumToItsRewardAndANewEgg()
		{
			ChooseCreature0();
			var egg = Player.CurrentEgg;
			// One minute short of two days, so the hatched dialogue must not appear yet.
			TimeManagment.TimeBoost = 2 * Days - 60;
			Engine.Run(1f);
			Assert.Null(HatchedDialogue(egg));
			// One minute past two days; two seconds of frames let the hatch happen and its
			// dialogue show on Home.
			TimeManagment.TimeBoost = 2 * Days + 60;
			Engine.Run(2f);

			Assert.Equal("Home(Clone)", CurrentPlace.name);
			var sprite = HatchedDialogue(egg).FindChild("Sprite0");
			Assert.True(sprite.gameObject.activeSelf);
			Assert.Equal(0, sprite.GetComponent<tk2dSprite>().spriteId);
			// The creature stores the hatching egg's hash, which is what marks it as hatched in
			// the album test below.
			Assert.Equal(egg.hashCode, ContentHandler.Instance.LoadCreature(0).EggHash);
			Tap(sprite.gameObject);

			var album = CurrentPlace.GetComponent<Album>();
			Assert.NotNull(album);
			// The hatch effect is moved under creature 0's album entry and shown there.
			Assert.Same(album.Creatures[0].transform, album.hatchEffect.transform.parent);
			Assert.True(album.hatchEffect.gameObject.activeSelf);
			// 2200 is a new player's balance. After four seconds the reward has added 1000, the
			// selection is reset to -1, and a new, disabled egg waits for the next choice.
			Assert.Equal(2200, Player.Currency);
			Engine.Run(4f);
			Assert.Equal(3200, Player.Currency);
			Assert.Equal(-1, Player.SelectedCreatureToHatch);
			Assert.NotSame(egg, Player.CurrentEgg);
			Assert.False(Player.CurrentEgg.enabled);

			var dialogue = SelectCreatureDialogue.Instance;
			// The dialogue now offers the next creature. Unlocking it picks creature 1 and enables
			// the new egg with all three stats at 100.
			Assert.Equal("BUBU-NAME", dialogue.NameLabel.text);
			Tap(dialogue.UnlockButton.gameObject, 3f);
			Assert.Equal(1, Player.SelectedCreatureToHatch);
			Assert.True(Player.CurrentEgg.enabled);
			Assert.Equal(new[] { 100, 100, 100 }, new[] { Player.CurrentEgg.hunger, Player.CurrentEgg.fun, Player.CurrentEgg.health });
		}

		[Fact]
		public void HatchingWaitsOnTheMainMenuAndWhileTheCoinShopIsOpen()
		{
			ChooseCreature0();
			// After the relaunch the game is on the main menu with creature 0 still chosen. Three
			// days of boost would hatch the egg, yet no dialogue appears while the menu shows.
			Relaunch();
			ShopAndAlbumPrefabs.Register();
			// An empty offer list is enough for the coin shop to open.
			CoinShopPrefabs.CoinShop(new List<InAppObject>());
			TimeManagment.TimeBoost = 3 * Days;
			Engine.Run(1f);
			Assert.Null(HatchedDialogue(Player.CurrentEgg));

			// The shop opens first and stays open through both Play taps that reach Home. The
			// dialogue appears only 0.1 s after the shop's Close is tapped.
			Tap(CoinShopPrefabs.SimpleButton("OpenGetCoins").gameObject);
			Tap("Play");
			Tap("Play");
			Assert.Equal("Home(Clone)", CurrentPlace.name);
			Assert.Null(HatchedDialogue(Player.CurrentEgg));
			Tap(InAppTableShop.Instance.transform.FindChild("Close").gameObject, 0.1f);
			Assert.NotNull(HatchedDialogue(Player.CurrentEgg));
		}

		[Fact]
		public void TheAlbumShowsHatchedWhiteChosenBlackOthersHiddenAndHidesTheHudButtonsWhileOpen()
		{
			ChooseCreature0();
			((GameObject)Resources.Load("Content/Characters/Creatures/Creature2")).GetComponent<Creature>().EggHash = "hatched before";
			var album = ShopAndAlbumPrefabs.AlbumButton();
			var photo = ShopAndAlbumPrefabs.PhotoButton();
			Tap(album.gameObject);

			// Sorted by id, the entries are creature 0 (chosen: black), creature 1 (neither: fully
			// transparent) and creature 2 (hatched through the hash set above: white).
			var entries = CurrentPlace.GetComponent<Album>().Creatures.OrderBy(c => c.Creature.getId()).ToList();
			Assert.Equal(new[] { Color.black, new Color(0, 0, 0, 0), Color.white }, entries.Select(e => e.GetComponent<tk2dSprite>().color));
			// The album and photo HUD buttons are hidden while the album is open. Escape and two
			// seconds bring back Home and both buttons.
			Assert.False(album.gameObject.activeSelf);
			Assert.False(photo.gameObject.activeSelf);
			Input.PressKey(KeyCode.Escape);
			Engine.Run(2f);
			Assert.Equal("Home(Clone)", CurrentPlace.name);
			Assert.True(album.gameObject.activeSelf);
			Assert.True(photo.gameObject.activeSelf);
		}

		[Fact]
		public void APhotoOfTheChosenCreatureIsSavedCountedAndShownOnceEveryFiveSeconds()
		{
			ChooseCreature0();
			var photo = ShopAndAlbumPrefabs.PhotoButton();
			var overlay = Loading.Instance.transform.FindChild("Overlay").gameObject;
			// The file name is the creature's hash, creature-TIMUKO-NAME, followed by the photo
			// index 0.
			var file = Path.Combine(DataPath, "creature-TIMUKO-NAME-0.png");
			// A tap with no wait shows the loading overlay and a flash at full alpha at once.
			Tap(photo.gameObject, 0f);
			Assert.True(overlay.activeSelf);
			Assert.Equal(1f, ScreenShots.Instance.flash.color.a);
			// The file is not written after 1.9 s but is there 0.2 s later, so the save lands
			// between 1.9 and 2.1 s. The count staying at 1 shows that the second tap, well within
			// five seconds of the first, took no photo.
			Engine.Run(1.9f);
			Assert.False(File.Exists(file));
			Tap(photo.gameObject, 0.2f);
			Assert.True(File.Exists(file));
			Assert.Equal(1, ContentHandler.Instance.LoadCreature(0).AmountOfScreenShots());
			// Half a second more opens the viewer on photo 0 and hides the overlay.
			Engine.Run(0.5f);

			var viewer = (ScreenShotViewer)Dialogue.Dialogues.Single();
			Assert.Equal(0, viewer.Ptr);
			Assert.False(overlay.activeSelf);
			// The blank screen is captured opaque black; an unloaded texture stays clear.
			var texture = (Texture2D)viewer.transform.FindChild("Display").GetComponent<MeshRenderer>().material.mainTexture;
			// The captured texture has the stub screen's 1080 by 1920 size.
			Assert.Equal(new[] { Screen.width, Screen.height }, new[] { texture.width, texture.height });
			Assert.Equal(Color.black, texture.GetPixel(5, 5));
		}

		[Fact]
		public void WithoutAChosenCreatureThePhotoButtonShowsNoLoadingAndTakesNothing()
		{
			// Launch without ChooseCreature0 leaves no creature chosen, so three seconds after the
			// tap there is no overlay, no viewer and no PNG.
			Launch();
			ShopAndAlbumPrefabs.Register();
			var photo = ShopAndAlbumPrefabs.PhotoButton();
			Tap(photo.gameObject, 3f);
			Assert.False(Loading.Instance.transform.FindChild("Overlay").gameObject.activeSelf);
			Assert.Empty(Dialogue.Dialogues);
			Assert.Empty(Directory.GetFiles(DataPath, "*.png"));
		}

		[Fact]
		public void TappingACreatureWithPhotosInTheAlbumOpensTheViewerOnThem()
		{
			ChooseCreature0();
			// Two photos are recorded for creature 0's hash without any files behind them.
			// Creature 1 has none, so tapping its entry opens nothing.
			ScreenShots.Instance.SetAmountOfScreenShotsForHash("creature-TIMUKO-NAME", 2);
			Tap(ShopAndAlbumPrefabs.AlbumButton().gameObject);
			var entries = CurrentPlace.GetComponent<Album>().Creatures.OrderBy(c => c.Creature.getId()).ToList();
			Tap(entries[1].gameObject);
			Assert.Empty(Dialogue.Dialogues);
			Tap(entries[0].gameObject);
			var viewer = (ScreenShotViewer)Dialogue.Dialogues.Single();
			Assert.Equal("TIMUKO-NAME", viewer.Creature.ItemName);
			var display = viewer.transform.FindChild("Display").GetComponent<ScreenShotDisplay>();
			Assert.Equal("creature-TIMUKO-NAME", display.HashCode);
			var first = display.renderer.material.mainTexture;
			// Moves to photo 1; a frame later the previous texture compares equal to null, as a
			// destroyed Unity object does.
			viewer.Next();
			Engine.Frame();
			// The photo shown before is released.
			Assert.True(first == null);
			// A second Next wraps from photo 1 back to 0.
			viewer.Next();
			Assert.Equal(0, viewer.Ptr);
			// Escape and two seconds close the viewer.
			Input.PressKey(KeyCode.Escape);
			Engine.Run(2f);
			Assert.Empty(Dialogue.Dialogues);
		}
	}
}
