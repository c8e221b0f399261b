/*
 * Opens five minigames through Open on assets from MinigamesTwoPrefabs, starts them with
 * TapToStart and plays them by tapping their items or sending collision messages straight to their
 * objects instead of waiting for physics to bring them together. RunUntil steps the engine frame
 * by frame until a condition holds or a budget runs out, and then asserts it, so a game that never
 * reaches the expected state fails instead of hanging. AssertResult compares the shown score, and
 * the coins and fun gained, against the _coins and _fun baselines. Many assertions pin exact
 * timings and speeds, so they depend on the frame step the engine uses.
 */
using System;
using System.Linq;
using Game.Code.Core.Content.Places.Games;
using Game.Code.Core.Content.Places.Games.EggCatching;
using Game.Code.Core.Content.Places.Games.FlappyEgg;
using Game.Code.Core.Content.Places.Games.Rats;
using Game.Code.Core.Content.Places.Games.TimberEgg;
using Game.Code.Core.UI.UIScripts;
using UnityEngine;
using Xunit;
using Bird = Game.Code.Core.Content.Places.Games.FlappyEgg.FlappyEggMinigame.FlappyBirdType;

namespace Game.Tests
{
	/// <summary>Rats, Flappy Egg, Egg catching, Timber Egg and Don't tap the white tile, each opened by
	/// Minigame.OnAction on its place asset (what a Playground tile calls) and played through its handlers.</summary>
	public class MinigamesTwoTests : MinigameTest
	{
		private static void RunUntil(Func<bool> done, float seconds = 30f, Action everyFrame = null)
		{
			// The loop counts 0.02 for every Engine.Frame, so the default budget of 30 allows 1500
			// frames. everyFrame runs before each frame so it can tap or send messages against the
			// state that frame will see.
			for (float t = 0; t < seconds && !done(); t += 0.02f)
			{
				if (everyFrame != null)
				{
					everyFrame();
				}
				Engine.Frame();
			}
			// Done is checked again after the loop, so a run that used up its budget fails here.
			Assert.True(done());
		}

		private void AssertResult(int score, int fun, int coins)
		{
			Assert.NotNull(Result);
			// "" + score turns the number into the text the Score label should show.
			Assert.Equal("" + score, Result.transform.FindChild("Score").GetComponent<tk2dTextMesh>().text);
			Assert.Equal(_coins + coins, Player.Currency);
			Assert.Equal(_fun + fun, Player.CurrentEgg.fun);
		}

		private static void Hit(Collider other, Component target)
		{
			// The target gets OnCollisionEnter with a Collision built from the other collider, so
			// a contact happens exactly when the test calls this, with no need for the objects to
			// meet.
			target.gameObject.SendMessage("OnCollisionEnter", new Collision(other));
		}

		// ---- Rats ----

		/// <summary>A rat out and not yet hit (its stun stars hidden).</summary>
		private static Rat Showing(RatMinigame game)
		{
			// Visible stars mark a rat that was already hit, so this returns only a rat that can
			// still score, or null when none is up.
			return game.rats.FirstOrDefault(r => r.IsVisible && !r.transform.FindChild("Stars").gameObject.activeSelf);
		}

		[Fact]
		public void RatsRoundEndsWhenThreeRatsGetAway()
		{
			Launch();
			var game = Open(MinigamesTwoPrefabs.Rats());
			Assert.Equal(3, Addon(game).Lives);
			TapToStart(game);
			for (int hits = 1; hits <= 2; hits++)
			{
				RunUntil(() => Showing(game) != null);
				// A hold of 0 lets the hit land before the rat moves on.
				Tap(Showing(game).gameObject, 0);
				Assert.Equal(hits, Addon(game).Score);
			}
			// The two hits played two different RatSlap sounds.
			Assert.Equal(2, AudioSource.Played.Where(p => p.Key.StartsWith("RatSlap")).Select(p => p.Key).Distinct().Count());
			// After the two hits nothing more is tapped, so the round can end only by rats getting
			// away.
			RunUntil(() => Result != null);
			Assert.Equal(0, Addon(game).Lives);
			// A score of 2 earns 1 fun and 1 coin.
			AssertResult(2, 1, 1);
		}

		[Fact]
		public void ARatHitScoresOnceAndIsStunnedWhileOneThatGetsAwayCostsALife()
		{
			Launch();
			var game = Open(MinigamesTwoPrefabs.Rats());
			TapToStart(game);
			var rat = Showing(game);
			Assert.NotNull(rat);
			// A rat peeks at speed 0.4. A hit halves that to 0.2 and shows the stun stars.
			Assert.Equal(0.4f, rat.animation["Peek"].speed);
			Tap(rat.gameObject, 0);
			Assert.Equal(0.2f, rat.animation["Peek"].speed);
			Assert.True(rat.transform.FindChild("Stars").gameObject.activeSelf);
			// A second tap on the stunned rat adds no second point.
			Tap(rat.gameObject, 0);
			Assert.Equal(1, Addon(game).Score);
			// One hit has already raised the game speed to 0.815, and the next rat peeks at that
			// speed.
			Assert.Equal(0.815f, game.speed, 4);
			RunUntil(() => !rat.IsVisible);
			Assert.False(rat.transform.FindChild("Stars").gameObject.activeSelf);
			// A rat that was hit costs no life when it goes down, while the next one, left alone,
			// takes lives from 3 to 2.
			Assert.Equal(3, Addon(game).Lives);

			RunUntil(() => Showing(game) != null);
			var next = Showing(game);
			Assert.NotSame(rat, next);
			Assert.Equal(0.815f, next.animation["Peek"].speed, 4);
			RunUntil(() => !next.IsVisible);
			Assert.Equal(2, Addon(game).Lives);
		}

		[Fact]
		public void RatsGetFasterAndASecondRatComesOutFromScore25()
		{
			Launch();
			var game = Open(MinigamesTwoPrefabs.Rats());
			TapToStart(game);
			int mostOut = 0;
			Action count = () => mostOut = Math.Max(mostOut, game.rats.Count(r => r.IsVisible));
			// Every new rat is tapped until score 25, and count records the most rats visible in
			// any frame.
			while (Addon(game).Score < 25)
			{
				RunUntil(() => Showing(game) != null, 5, count);
				Tap(Showing(game).gameObject, 0);
			}
			// Up to score 25 only one rat is out at a time and the speed has reached 1. After
			// that, two show together within 2 s, and no life has been lost.
			Assert.Equal(1, mostOut);
			Assert.Equal(1f, game.speed);
			RunUntil(() => game.rats.Count(r => r.IsVisible) == 2, 2);
			Assert.Equal(3, Addon(game).Lives);
		}

		// ---- Flappy Egg ----

		private static FlappyPipe[] Pipes(FlappyEggMinigame game)
		{
			// Pipes live under the game object, so the count tracks the spawned pipes still
			// present.
			return game.GetComponentsInChildren<FlappyPipe>();
		}

		private static void Flap(FlappyEggMinigame game)
		{
			// The prompt hides after the first tap; later taps reach the addon's tap handler the same way.
			Addon(game).gameObject.SendMessage("ClickOnTapToStart");
		}

		[Fact]
		public void FlappyClassicRoundEndsAtTheFirstContact()
		{
			Launch();
			var game = Open(MinigamesTwoPrefabs.Flappy(Bird.Classic));
			TapToStart(game);
			// Twelve flaps half a second apart keep the bird up for 6 s, enough for a score of 2.
			for (int i = 0; i < 12; i++)
			{
				Flap(game);
				Engine.Run(0.5f);
			}
			int score = Addon(game).Score;
			Assert.Equal(2, score);

			// A pipe contact stops the flight at once and shows the first ring.
			Hit(Pipes(game)[0].transform.FindChild("Body").collider, game.Bird);
			Assert.False(game.isFlying);
			Assert.True(game.Bird.rings[0].activeSelf);
			// The result appears between 0.9 and 1.1 s after the contact.
			Engine.Run(0.9f);
			Assert.Null(Result);
			Engine.Run(0.2f);
			// For Classic the fun and coins gained both equal the score.
			AssertResult(score, score, score);
		}

		[Fact]
		public void FlappyPipesSlideSpawnTheNextPairOnceAndScoreFromTheThirdSpawn()
		{
			Launch();
			var game = Open(MinigamesTwoPrefabs.Flappy(Bird.Classic));
			// The bird stays kinematic until the start. Then physics takes over with an upward
			// speed of about 3.
			Assert.True(game.Bird.rigidbody.isKinematic);
			Assert.Empty(Pipes(game));
			TapToStart(game);
			Assert.False(game.Bird.rigidbody.isKinematic);
			var first = Pipes(game);
			Assert.Equal(2, first.Length);
			Assert.Equal(3f, game.Bird.rigidbody.velocity.y, 1);
			Engine.Run(1f);
			// The first pair has slid to x 1.5 after 1 s.
			Assert.Equal(1.5f, first[0].transform.localPosition.x, 1);
			Assert.Equal(2, Pipes(game).Length);
			Engine.Run(0.4f);
			// Each later pair adds two pipes: 4 at 1.4 s and 6 at 2.8 s.
			Assert.Equal(4, Pipes(game).Length);
			Engine.Run(1.4f);
			Assert.Equal(6, Pipes(game).Length);
			// The score is still 0 at 2.8 s and reaches 1 by 4.2 s, so the first pairs are not
			// scored.
			Assert.Equal(0, Addon(game).Score);
			Engine.Run(1.4f);
			Assert.Equal(1, Addon(game).Score);
			Engine.Run(4.1f);
			// After 8.3 s the first pair has been destroyed (Unity's == null covers destroyed
			// objects) while the bird still flies.
			Assert.True(first.All(p => p == null));
			Assert.True(game.isFlying);
		}

		[Fact]
		public void FlappyWildSurvivesFourContactsAndEndsAtTheFifth()
		{
			Launch();
			var game = Open(MinigamesTwoPrefabs.Flappy(Bird.Wild));
			TapToStart(game);
			var pipe = Pipes(game)[0].transform.FindChild("Body").collider;
			// The Wild bird takes four contacts and keeps flying. The fifth ends the flight and,
			// unlike Classic, shows no ring.
			for (int i = 0; i < 4; i++)
			{
				Hit(pipe, game.Bird);
			}
			Assert.True(game.isFlying);
			Hit(pipe, game.Bird);
			Assert.False(game.isFlying);
			Assert.False(game.Bird.rings[0].activeSelf);
			// A score of 0 brings no fun and no coins.
			Engine.Run(1.1f);
			AssertResult(0, 0, 0);
		}

		[Fact]
		public void FlappyBirdSlidingAlongTheFloorEndsPastXMinus2()
		{
			Launch();
			var game = Open(MinigamesTwoPrefabs.Flappy(Bird.Wild));
			TapToStart(game);
			// The same floor collision is reused: Enter once, then Stay every frame, as a bird
			// sliding on the floor would receive.
			var floor = new Collision(game.transform.FindChild("Floor").GetComponent<Collider>());
			game.Bird.gameObject.SendMessage("OnCollisionEnter", floor);
			RunUntil(() => !game.isFlying, 3, () => game.Bird.gameObject.SendMessage("OnCollisionStay", floor));
			// The round ended only after the bird had slid past local x -2.
			Assert.True(game.Bird.transform.localPosition.x < -2);
			Engine.Run(1.1f);
			AssertResult(0, 0, 0);
		}

		// ---- Egg catching ----

		private static FallingEgg[] Dropped(EggCatchingMinigame game)
		{
			// Kinematic eggs are left out, so this lists only the eggs under physics.
			return game.GetComponentsInChildren<FallingEgg>().Where(e => !e.rigidbody.isKinematic).ToArray();
		}

		private static FallingEgg Falling(EggCatchingMinigame game)
		{
			return Dropped(game).FirstOrDefault();
		}

		[Fact]
		public void EggCatchingRoundEndsAtTheFirstMissAndLocksTheGame()
		{
			Launch();
			var game = Open(MinigamesTwoPrefabs.EggCatching());
			var basket = game.basket.GetComponent<tk2dUIItem>();
			// Pressing the basket starts the game with no TapToStart. After one frame the
			// ArrowLeft hint is gone and the prompt is hidden.
			basket.SimulateDown();
			Engine.Frame();
			Assert.True(basket.transform.FindChild("ArrowLeft") == null);
			Assert.False(Addon(game).transform.FindChild("TapToStart").gameObject.activeSelf);
			for (int caught = 1; caught <= 5; caught++)
			{
				RunUntil(() => Falling(game) != null, 3);
				var egg = Falling(game);
				Hit(game.basket, egg);
				Assert.Equal(caught, Addon(game).Score);
				// A caught egg becomes a child of the basket.
				Assert.Same(game.basket.transform, egg.transform.parent);
			}
			game.LockedUntil = string.Empty;
			RunUntil(() => Falling(game) != null, 3);
			var missed = Falling(game);
			Hit(game.transform.FindChild("Ground").GetComponent<Collider>(), missed);
			// On a miss the egg's own renderer is hidden and its first child's renderer is shown.
			Assert.True(missed.transform.GetChild(0).renderer.enabled);
			Assert.False(missed.renderer.enabled);
			// Five catches earn 1 fun and 1 coin.
			AssertResult(5, 1, 1);
			// Ending the round sets a lock whose span, read through tsdifference, must lie between
			// 50 and 60 s.
			Assert.InRange(game.tsdifference.TotalSeconds, 50, 60);
		}

		[Fact]
		public void EggsFallFromRandomPlacesEverMoreOftenAndOnlyTheFirstMissCounts()
		{
			Launch();
			var game = Open(MinigamesTwoPrefabs.EggCatching());
			// Nothing falls during the first second, before the basket is pressed.
			Engine.Run(1f);
			Assert.Null(Falling(game));
			game.basket.GetComponent<tk2dUIItem>().SimulateDown();
			var xs = new System.Collections.Generic.List<float>();
			var gaps = new System.Collections.Generic.List<float>();
			FallingEgg egg = null;
			for (int caught = 0; caught < 8; caught++)
			{
				float t = Time.time;
				RunUntil(() => Falling(game) != null, 3);
				// Each gap runs from one catch to the next drop appearing.
				gaps.Add(Time.time - t);
				egg = Falling(game);
				xs.Add(egg.transform.position.x);
				Hit(game.basket, egg);
			}
			// The second gap is 1.7 to 1.8 s and the eighth 1.48 to 1.54 s, so drops come more
			// often.
			Assert.InRange(gaps[1], 1.7f, 1.8f);
			Assert.InRange(gaps[7], 1.48f, 1.54f);
			// At least two drop positions differ.
			Assert.True(xs.Distinct().Count() > 1);
			Engine.Run(5.1f);
			// 5.1 s after being caught, the last caught egg has been destroyed.
			Assert.True(egg == null);

			// The eggs dropped meanwhile still fall; one touching another is not a miss.
			RunUntil(() => Dropped(game).Length >= 3, 3);
			var eggs = Dropped(game);
			Hit(eggs[1].collider, eggs[0]);
			Assert.Null(Result);
			var ground = game.transform.FindChild("Ground").GetComponent<Collider>();
			// Two ground hits produce exactly one win notice, so only the first miss ends the
			// round.
			Hit(ground, eggs[1]);
			Hit(ground, eggs[2]);
			Assert.Single(Dialogue.Dialogues, d => d.name.StartsWith("NotifyPlayerWonMinigame"));
			// Eight catches earn 2 fun and 1 coin.
			AssertResult(8, 2, 1);
		}

		// ---- Timber Egg ----

		private static TimberLayer[] Layers(TimberEgg game)
		{
			// Sorted by local y, index 0 is the lowest log and index 1 the one that comes down
			// next.
			return game.treePosition.GetComponentsInChildren<TimberLayer>().OrderBy(l => l.transform.localPosition.y).ToArray();
		}

		private static void Chop(TimberEgg game, bool left)
		{
			Tap((left ? game.LeftItem : game.RightItem).gameObject, 0.1f);
		}

		/// <summary>Chops from the side the next log has no branch on; opposite branches never meet.</summary>
		private static void ChopSafely(TimberEgg game, ref bool left)
		{
			var layers = Layers(game);
			for (int i = 1; i < layers.Length; i++)
			{
				// Every adjacent pair of logs is checked, because branches on opposite sides of
				// consecutive logs would leave no safe side.
				Assert.False(layers[i - 1].leftBranch.gameObject.activeSelf && layers[i].rightBranch.gameObject.activeSelf);
				Assert.False(layers[i - 1].rightBranch.gameObject.activeSelf && layers[i].leftBranch.gameObject.activeSelf);
			}
			// A right branch on the next log gives left = true and a left branch gives false, so
			// the chop comes from the side without a branch. With no branch, the previous side is
			// kept.
			if (layers[1].leftBranch.gameObject.activeSelf || layers[1].rightBranch.gameObject.activeSelf)
			{
				left = layers[1].rightBranch.gameObject.activeSelf;
			}
			Chop(game, left);
		}

		[Fact]
		public void TimberRoundEndsWhenTimeRunsOut()
		{
			Launch();
			var game = Open(MinigamesTwoPrefabs.Timber());
			TapToStart(game);
			bool left = true;
			// Sixteen quick chops and then none, so the round can end only when time runs out.
			for (int i = 0; i < 16; i++)
			{
				ChopSafely(game, ref left);
			}
			Assert.Null(Result);
			Assert.Equal(16, Addon(game).Score);
			RunUntil(() => Result != null, 11);
			Assert.Equal(5f, game.TimeLeftBar.dimensions.x, 0);
			// 16 / 8 = 2 fun and 16 / 7 = 2 coins.
			AssertResult(16, 2, 2);
		}

		[Fact]
		public void AChopMovesTheEggSwingsTheAxeAndReplacesTheLowestLog()
		{
			Launch();
			var game = Open(MinigamesTwoPrefabs.Timber());
			// A chop before the start scores nothing.
			Chop(game, false);
			Assert.Equal(0, Addon(game).Score);
			TapToStart(game);
			Engine.Run(1f);
			var lowest = Layers(game)[0];
			var top = Layers(game).Last().name;
			Assert.Equal(6, Layers(game).Length);
			// The first six logs carry no branches.
			Assert.True(Layers(game).All(l => !l.leftBranch.gameObject.activeSelf && !l.rightBranch.gameObject.activeSelf));
			float bar = game.TimeLeftBar.dimensions.x;

			// One right press changes the time bar by 1.75 - 0.2 = 1.55 within this frame.
			game.RightItem.SimulateDown();
			Engine.Frame();
			Assert.Equal(bar + 1.75f - 0.2f, game.TimeLeftBar.dimensions.x, 1);
			Assert.Equal("axe2", game.Axe.CurrentSprite.name);
			// The axe's x scale is 2 on the right and -2 on the left. The egg is parented to the
			// pressed side's item and its x scale becomes 0.5.
			Assert.Equal(2f, game.Axe.transform.localScale.x);
			Assert.Same(game.RightItem.transform, game.Egg.transform.parent);
			Assert.Equal(0.5f, game.Egg.transform.localScale.x);
			// The lowest log is detached at once and destroyed within 0.1 s, and a new top log
			// keeps the count at 6.
			Assert.Null(lowest.transform.parent);
			// The score rises on the press itself, before the axe sprite goes back to axe1.
			game.LeftItem.SimulateDown();
			Assert.Equal(1, Addon(game).Score);
			Engine.Run(0.1f);
			Assert.Equal("axe1", game.Axe.CurrentSprite.name);
			Assert.True(lowest == null);
			Assert.Equal(6, Layers(game).Length);
			Assert.NotEqual(top, Layers(game).Last().name);
			Chop(game, true);
			Assert.Equal(-2f, game.Axe.transform.localScale.x);
			Assert.Equal(2, Addon(game).Score);
		}

		[Fact]
		public void TimberEndsWhenTheLowestLogHasABranchOverTheEgg()
		{
			Launch();
			var game = Open(MinigamesTwoPrefabs.Timber());
			TapToStart(game);
			bool left = true;
			Func<TimberLayer> next = () => Layers(game)[1];
			// Chops safely while the next log has no branch, then chops on the branch's side so
			// the branch comes down over the egg.
			while (!next().leftBranch.gameObject.activeSelf && !next().rightBranch.gameObject.activeSelf)
			{
				ChopSafely(game, ref left);
			}
			// The final chop still scores, hence the + 1.
			int score = Addon(game).Score + 1;
			Chop(game, next().leftBranch.gameObject.activeSelf);
			Engine.Run(0.1f);
			// For example, score 9 gives 9 / 8 = 1 fun and 9 / 7 = 1 coin.
			AssertResult(score, score / 8, score / 7);
		}

		// ---- Don't tap the white tile ----

		private static DontTapTile[] Tiles(DontTap game)
		{
			return game.GetComponentsInChildren<DontTapTile>();
		}

		[Fact]
		public void DontTapRoundEndsAtATapOnAWhiteTile()
		{
			Launch();
			var game = Open(MinigamesTwoPrefabs.DontTap());
			TapToStart(game);
			Engine.Frame();
			var tiles = Tiles(game);
			// There are 15 tiles, and 5 of them start black, all in the column at local x 0.
			Assert.Equal(15, tiles.Length);
			var black = tiles.Where(t => t.IsBlack).ToArray();
			Assert.Equal(5, black.Length);
			Assert.All(black, t => Assert.Equal(0f, t.transform.localPosition.x));
			foreach (var tile in black)
			{
				Tap(tile.gameObject, 0);
			}
			// Each black tile tapped scores and turns white.
			Assert.Equal(5, Addon(game).Score);
			Assert.DoesNotContain(tiles, t => t.IsBlack);
			// A tap on a white tile turns it red, drops the speed to 0 and ends the round.
			Tap(tiles[0].gameObject, 0);
			Assert.Equal(Color.red, tiles[0].GetComponent<tk2dSlicedSprite>().color);
			Assert.Equal(0f, game.Speed);
			AssertResult(5, 1, 1);
		}

		[Fact]
		public void DontTapSpeedsUpRefillsEachRowWithOneBlackTileAndLosesOnAMissedOne()
		{
			Launch();
			var game = Open(MinigamesTwoPrefabs.DontTap());
			TapToStart(game);
			// The game starts at speed 2.
			Assert.Equal(2f, game.Speed);
			float start = Time.time;
			var tiles = Tiles(game);
			Action play = () =>
			{
				// Each frame checks that every row (tiles grouped by local y) has at most one
				// black tile, then taps the black tiles below y 0.
				foreach (var row in tiles.GroupBy(t => t.transform.localPosition.y))
				{
					Assert.True(row.Count(t => t.IsBlack) <= 1);
				}
				foreach (var tile in tiles.Where(t => t.IsBlack && t.transform.localPosition.y < 0))
				{
					Tap(tile.gameObject, 0);
				}
			};
			RunUntil(() => game.Speed == 3f, 16, play);
			// Speed 3 is reached between 14.2 and 14.4 s after the start.
			Assert.InRange(Time.time - start, 14.2f, 14.4f);
			Assert.True(Addon(game).Score > 20);
			Assert.Null(Result);

			int score = Addon(game).Score;
			// With no more taps, a black tile goes by within 3 s and is the single tile turned
			// red.
			RunUntil(() => Result != null, 3);
			var missed = Assert.Single(tiles, t => t.GetComponent<tk2dSlicedSprite>().color == Color.red);
			Assert.True(missed.IsBlack);
			// score / 4 fun and score / 5 coins.
			AssertResult(score, score / 4, score / 5);
		}
	}
}
