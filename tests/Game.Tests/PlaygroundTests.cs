/*
 * Drives the Playground through its UI: each test launches the game, reaches the Playground, opens
 * the games table and taps tiles, then checks the loaded place, the lock a played game gets, coin
 * changes and the dialogues shown. AtPlayground creates and registers the three games and fills
 * the shared fields, so it runs first in every test. Tile, Child and Text are the lookups all
 * tests share. RegisterDifficultyDialogue builds the prefab MultiOptionDialogue needs, so it must
 * run before a difficulty choice is opened.
 */
using System;
using System.Linq;
using System.Threading;
using Game.Code.Core.AppData;
using Game.Code.Core.Content.Places.Games;
using Game.Code.Core.UI;
using Game.Code.Core.UI.Controlls;
using Game.Code.Core.UI.UIScripts;
using Game.Code.Core.UI.UIScripts.Dialogues;
using Game.Code.Core.UI.UIScripts.Table;
using UnityEngine;
using GaldaLin.SocialNetworks;
using Xunit;
using static Example.OpeningScene;

namespace Game.Tests
{
	/// <summary>
	/// Every test starts through AtPlayground, so the fields below are set fresh per test and are
	/// null until it runs.
	/// </summary>
	public class PlaygroundTests : GameTest
	{
		/// <summary>
		/// Two games share the Lights category and one is in Pexeso, which gives two cards and a
		/// card holding more than one tile.
		/// </summary>
		private Minigame _lights, _pexeso, _lights2;
		/// <summary>
		/// Added to objectsDisabledWhileMinigame, so its active state shows whether a minigame is
		/// running.
		/// </summary>
		private GameObject _hud;

		/// <summary>A player at the Playground (reached by its UI button) with three games in two categories.</summary>
		private void AtPlayground()
		{
			Launch();
			_lights = MinigamePrefabs.Game<Minigame>("Lights1", Minigame.Category.Lights).GetComponent<Minigame>();
			_pexeso = MinigamePrefabs.Game<Minigame>("Pexeso1", Minigame.Category.Pexeso).GetComponent<Minigame>();
			_lights2 = MinigamePrefabs.Game<Minigame>("Lights2", Minigame.Category.Lights).GetComponent<Minigame>();
			MinigamePrefabs.Register();
			_hud = Node("Hud", null);
			UIController.Instance.objectsDisabledWhileMinigame.Add(_hud);
			var button = Node("PlaygroundButton", null);
			button.AddComponent<SimpleButton>();
			// The tap runs OpenPlayground on the new SimpleButton, so the Playground loads through
			// the same handler the UI button uses.
			Tap(Button(button, "OpenPlayground", button).gameObject);
		}

		/// <summary>
		/// Finds the category card listing the game and returns that game's tile; First throws
		/// InvalidOperationException when no card or tile matches, which fails the calling test.
		/// </summary>
		private static TableTile Tile(Minigame game)
		{
			var card = TableShop.LastestShop.CatManager.cards.First(c => c.items.Contains(game));
			// The card's button is ExpandOrCollapse, so tapping an already open card would close
			// it; only a closed card is tapped, with half a second of run time.
			if (!card.opened)
			{
				Tap(card.gameObject, 0.5f);
			}
			return card.tiles.First(t => t.item == game);
		}

		/// <summary>Plays the game from its tile, then the Back key brings the games list back.</summary>
		private static void PlayAndGoBack(Minigame game)
		{
			// Playing locks the game, so afterwards its tile answers a tap with the wait-or-pay
			// dialogue.
			Tap("Games");
			Tap(Tile(game).gameObject);
			Input.PressKey(KeyCode.Escape);
			Engine.Run(0.5f);
		}

		/// <summary>
		/// Walks the slash-separated path one FindChild step at a time; a missing name leaves t
		/// null and the next step throws, failing the test.
		/// </summary>
		private static GameObject Child(Component root, string path)
		{
			var t = root.transform;
			foreach (var name in path.Split('/'))
			{
				t = t.FindChild(name);
			}
			return t.gameObject;
		}

		private static string Text(Component root, string path)
		{
			// The node must carry a tk2dTextMesh; otherwise GetComponent gives null and reading
			// text throws.
			return Child(root, path).GetComponent<tk2dTextMesh>().text;
		}

		[Fact]
		public void TappingAGameLocksItAndLoadsItsPlaceWithTheHudHidden()
		{
			AtPlayground();
			Assert.Equal("Playground(Clone)", CurrentPlace.name);

			Tap("Games");
			var cards = TableShop.LastestShop.CatManager.cards;
			// Cards follow category order and each card lists its games in creation order, so
			// Lights1 comes before Lights2.
			Assert.Equal(new[] { "Lights", "Pexeso" }, cards.Select(c => c.title.text));
			Assert.Equal(new[] { _lights, _lights2 }, cards[0].items);
			Tap(Tile(_lights2).gameObject);

			Assert.Equal("Lights2(Clone)", CurrentPlace.name);
			Assert.Same(_lights2, Minigame.lastActivatedMinigame);
			// Starting a game locks it: right after the tap the remaining time reads between 50
			// and 60 seconds.
			Assert.InRange(_lights2.tsdifference.TotalSeconds, 50, 60);
			// Compared with == rather than Assert.Null because a destroyed Unity object equals
			// null only through Unity's overloaded operator.
			Assert.True(TableShop.LastestShop == null);
			Assert.False(_hud.activeSelf);
		}

		[Fact]
		public void ALockedGameAsksOnceToWaitOrPayAndYesPaysASecondACoinAndStartsIt()
		{
			AtPlayground();
			PlayAndGoBack(_lights);
			Assert.Equal("Playground(Clone)", CurrentPlace.name);
			// A minute and under a second left (the stored time keeps whole seconds): the seconds part is 0.
			while (DateTime.UtcNow.Millisecond >= 500)
			{
				// Waiting for the first half of a second keeps the stored lock, once truncated to
				// whole seconds, more than 60.5 seconds away.
				Thread.Sleep(5);
			}
			// string.Empty + DateTime turns the time into its DateTime.ToString form, which is the
			// text LockedUntil holds.
			_lights.LockedUntil = string.Empty + DateTime.UtcNow.AddSeconds(61);
			var tile = Tile(_lights);
			Assert.Equal("1m ", tile._amountLabel.text);

			Player.Currency = 100;
			// The second tap while the question is open must not add another dialogue; Single
			// below fails if it does.
			Tap(tile.gameObject, 0.1f);
			Tap(tile.gameObject, 0.1f);
			var wait = Dialogue.Dialogues.Single();
			Assert.Equal("60sec", Text(wait, "Timer"));
			// The price is one coin per remaining second: 60 seconds cost 60, so 100 coins drop to
			// 40 after Yes.
			Assert.Equal("60", Text(wait, "Price/Pay/Value"));
			Tap(Child(wait, "Yes"));

			Assert.Equal(40, Player.Currency);
			Assert.Equal("Lights1(Clone)", CurrentPlace.name);
			// Paying starts the game and gives it a fresh lock of about a minute.
			Assert.InRange(_lights.tsdifference.TotalSeconds, 58, 60);
			Assert.Empty(Dialogue.Dialogues);
		}

		[Fact]
		public void TooFewCoinsGoesBackToTheGamesListWithANotice()
		{
			AtPlayground();
			Tap("Games");
			Tap(Tile(_lights).gameObject);
			Player.Currency = 5;
			// The template must exist before SelectDifficultyDialogue builds its buttons from it.
			RegisterDifficultyDialogue();
			var choice = MultiOptionDialogue.SelectDifficultyDialogue(_lights);
			// Child 1 under the buttons parent is the first cloned button, the one for _lights,
			// which is locked by the tap above.
			Tap(choice.prefabButton.transform.parent.GetChild(1).gameObject, 0.1f);
			Tap(Child(Dialogue.Dialogues.Single(), "Yes"));

			// With only 5 coins, Yes charges nothing, returns to the Playground with the table
			// still open and shows the notice.
			Assert.Equal(5, Player.Currency);
			Assert.Equal("Playground(Clone)", CurrentPlace.name);
			Assert.True(TableShop.LastestShop != null);
			Assert.Equal("NOT-ENOUGH-COINS", Text(Dialogue.Dialogues.Single(), "Text"));
		}

		[Fact]
		public void AtTheEndOfTheLockTheQuestionGoesAwayUnansweredAndTheGameStartsFree()
		{
			AtPlayground();
			// A three-second lock keeps the real wait below short.
			_lights.timeToBeLockedFor = 3;
			PlayAndGoBack(_lights);
			Player.Currency = 100;
			Tap(Tile(_lights).gameObject, 0.1f);
			Assert.Single(Dialogue.Dialogues);

			// The lock is held as a DateTime, so only real time ends it; Engine.Run then gives the
			// dialogue a frame to see that the lock has run out.
			Thread.Sleep(3000);
			Engine.Run(0.1f);
			Assert.Empty(Dialogue.Dialogues);
			Tap(Tile(_lights).gameObject);

			Assert.Equal("Lights1(Clone)", CurrentPlace.name);
			// Currency stays at 100: a game whose lock ran out starts without a charge.
			Assert.Equal(100, Player.Currency);
		}

		[Fact]
		public void ResultsRewardOnceAndItsBackButtonResetsTheLockAndReturnsToTheGamesList()
		{
			AtPlayground();
			Tap("Games");
			Tap(Tile(_pexeso).gameObject);
			// State 2 is set so Back can be seen to advance the playground tutorial counter to 3.
			Tutorial.Instance.PlaygroundState = 2;
			Player.CurrentEgg.fun = 50;
			Player.Currency = 100;
			// With the lock cleared, the 57–60 second range checked at the end can only come from
			// Back setting a new lock.
			_pexeso.LockedUntil = string.Empty;

			// Fun rises by 7 and coins by 30: 50 + 7 = 57 and 100 + 30 = 130; 120 and 150 appear
			// as score and high score.
			var result = Dialogue.NotifyPlayerWonMinigame(7, 30, 120, 150, true, true);
			Engine.Run(1);
			Assert.Equal(57, Player.CurrentEgg.fun);
			Assert.Equal(130, Player.Currency);
			Assert.Equal(new[] { "GAME-OVER", "120", "150" }, new[] { "Text", "Score", "HighScore" }.Select(l => Text(result, l)));
			Assert.True(Child(result, "NewRecord").activeSelf);
			// Share stays hidden while IsFBSupported is false, its value outside the sharing test.
			Assert.False(Child(result, "Share").activeSelf);
			Tap(Child(result, "Back"));

			Assert.Equal("Playground(Clone)", CurrentPlace.name);
			Assert.True(TableShop.LastestShop != null);
			Assert.Empty(Dialogue.Dialogues);
			Assert.InRange(_pexeso.tsdifference.TotalSeconds, 57, 60);
			Assert.Equal(3, Tutorial.Instance.PlaygroundState);
		}

		[Fact]
		public void WhereFacebookIsSupportedTheScoreIsSharedUnderTheGamesName()
		{
			AtPlayground();
			Tap("Games");
			Tap(Tile(_lights2).gameObject);
			AGSocial.Asset.IsFBSupported = true;
			// The finally puts IsFBSupported back to false whether or not the asserts pass, so
			// later tests start from it.
			try
			{
				var result = Dialogue.NotifyPlayerWonMinigame(1, 1, 120, 150, false);
				Engine.Run(0.1f);
				Assert.Equal("WELL-DONE", Text(result, "Text"));
				Assert.False(Child(result, "NewRecord").activeSelf);
				// The feed count before sharing is the index the new post lands at, whatever
				// earlier tests left in Feeds.
				int posts = AGSocial.Asset.Feeds.Count;
				Tap(Child(result, "Share"));

				var post = AGSocial.Asset.Feeds[posts];
				// The post carries the game's name in capitals followed by " - ", then the score
				// line.
				Assert.StartsWith("LIGHTS2 - ", post[1]);
				Assert.Equal("Score: 120", post[2]);
			}
			finally
			{
				AGSocial.Asset.IsFBSupported = false;
			}
		}

		[Fact]
		public void HighScoresPersistPerGameAndEachIsTracked()
		{
			AtPlayground();
			Tap("Games");
			Tap(Tile(_lights).gameObject);
			// Setting HighScore on the running game's Minigame records a HIGHSCORE tracking event.
			CurrentPlace.GetComponent<Minigame>().HighScore = 42;
			Assert.Equal("HIGHSCORE", WappierController.Instance.Tracked.Last());

			// After Quit, AtPlayground creates new game objects, so 42 can only come from saved
			// data, and only for Lights1.
			Engine.Quit();
			AtPlayground();
			Assert.Equal(42, _lights.HighScore);
			Assert.Equal(0, _lights2.HighScore);
		}

		[Fact]
		public void TheDifficultyChoiceStacksTintedButtonsAndATapStartsThatGame()
		{
			AtPlayground();
			RegisterDifficultyDialogue();
			var choice = MultiOptionDialogue.SelectDifficultyDialogue(null, _lights, _lights2);
			// Of the first three children under the buttons parent only two are active, one per
			// game, labelled with the names in capitals.
			var buttons = Enumerable.Range(0, 3).Select(i => choice.prefabButton.transform.parent.GetChild(i)).Where(b => b.gameObject.activeSelf).ToList();
			Assert.Equal(new[] { "LIGHTS1", "LIGHTS2" }, buttons.Select(b => Text(b, "Label")));
			// Each button sits 0.2 below the one before it.
			Assert.Equal(-0.2f, buttons[1].localPosition.y - buttons[0].localPosition.y, 3);
			// The second button's background red is 0.5 + 1/9 ≈ 0.611, tinted from the template's
			// grey 0.5.
			Assert.Equal(0.5f + 1f / 9, buttons[1].GetChild(0).GetComponent<tk2dSlicedSprite>().color.r, 3);
			// The dialogue background grows from its base 100 by the 120 button height for each of
			// the three arguments: 100 + 3 × 120 = 460.
			Assert.Equal(100 + 3 * 120, choice.background.dimensions.y);
			// Tapping a button loads that game and closes the dialogue.
			Tap(buttons[1].gameObject);

			Assert.Equal("Lights2(Clone)", CurrentPlace.name);
			Assert.Empty(Dialogue.Dialogues);
		}

		/// <summary>A template button (background, label) the dialogue clones per item, and its own background.</summary>
		private static void RegisterDifficultyDialogue()
		{
			// The template sits under Buttons, the parent the tests reach through
			// prefabButton.transform.parent to find the cloned buttons.
			var root = Prefab("UI/Dialogues/MultiOptionDialogue");
			var button = Node("Button", Node("Buttons", root));
			button.AddComponent<tk2dUIItem>();
			var background = Node("Background", button).AddComponent<tk2dSlicedSprite>();
			// This 120 height and 0.5 grey are the base values the tint and size checks are
			// measured from.
			background.dimensions = new Vector2(300, 120);
			background.color = new Color(0.5f, 0.5f, 0.5f);
			Label(button, "Label");
			var dialogue = root.AddComponent<MultiOptionDialogue>();
			dialogue.prefabButton = button.GetComponent<tk2dUIItem>();
			dialogue.background = Node("Background", root).AddComponent<tk2dSlicedSprite>();
			// 400 by 100 is the starting size the dialogue extends per entry.
			dialogue.background.dimensions = new Vector2(400, 100);
		}
	}
}
