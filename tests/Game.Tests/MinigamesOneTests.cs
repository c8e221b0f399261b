using System;
using System.Collections.Generic;
using System.Linq;
using Game.Code.Core.Content.Characters;
using Game.Code.Core.Content.Places.Games;
using Game.Code.Core.Content.Places.Games._2048;
using Game.Code.Core.Content.Places.Games.Lights;
using Game.Code.Core.Content.Places.Games.Pexeso;
using Game.Code.Core.Content.Places.Games.Puzzle;
using Game.Code.Core.Content.Places.Games.SadEgg;
using Game.Code.Core.UI.UIScripts;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Lights, Pexeso, Puzzle, 2048 and Find the sad egg, each loaded through Minigame.OnAction and played with
	/// its own handlers to the result dialogue.
	/// </summary>
	public class MinigamesOneTests : MinigameTest
	{
		/// <summary>The result's title, score and best, whether it shows the record badge, and fun and coins gained.</summary>
		private string Outcome()
		{
			var result = Result;
			Func<string, string> text = child => result.transform.FindChild(child).GetComponent<tk2dTextMesh>().text;
			return text("Text") + " score " + text("Score") + " best " + text("HighScore") + (result.transform.FindChild("NewRecord").gameObject.activeSelf ? " record" : "")
				+ ", fun +" + (Player.CurrentEgg.fun - _fun) + " coins +" + (Player.Currency - _coins);
		}

		// ---- Lights ----

		/// <summary>Taps every bulb until each is back in its solved turn, one tap per bulb per fixed step.</summary>
		private static void Solve(Bulb[] bulbs)
		{
			while (bulbs.Any(b => b.rot % 6 != 0))
			{
				foreach (var bulb in bulbs.Where(b => b.rot % 6 != 0))
				{
					Tap(bulb.gameObject, 0f);
				}
				Engine.Frame();
			}
			Engine.Frame();
			Engine.Frame();
		}

		private static string Sprite(Bulb bulb)
		{
			return bulb._sprite.CurrentSprite.name;
		}

		[Fact]
		public void LightsSolvedBoardLightsUpAndPaysAfterTheDelay()
		{
			Launch();
			var game = Open(MinigamesOnePrefabs.Lights(3));
			var bulbs = game.container.GetComponentsInChildren<Bulb>();
			Assert.Equal(12, bulbs.Length);
			Engine.Run(1f);

			Solve(bulbs);
			Assert.All(bulbs, b => Assert.Equal("lightbulb", Sprite(b)));
			float clock = Addon(CurrentPlace).Time;
			Engine.Run(1.15f);
			Assert.Null(Result);
			Assert.Equal(clock, Addon(CurrentPlace).Time);
			Engine.Run(0.1f);

			// Tier 1 under 10 s: 10 coins and 30 fun, handed over swapped, as BulbMinigame passes them.
			Assert.Equal("WELL-DONE score 2 best 2 record, fun +10 coins +30", Outcome());
		}

		[Fact]
		public void LightsTurnsATappedBulbOnTheNextStepAndCurrentNeedsFacingWires()
		{
			Launch();
			var asset = MinigamesOnePrefabs.Lights(4);
			asset.HighScore = 3;
			var game = Open(asset);
			var bulbs = game.container.GetComponentsInChildren<Bulb>();
			Assert.Equal(20, bulbs.Length);
			Assert.Single(bulbs, b => b.Source);
			Assert.All(bulbs, b => Assert.Equal(b.energy ? "lightbulb" : "lightbulb2", Sprite(b)));
			Engine.Run(22f);
			Solve(bulbs);

			var leaf = bulbs.First(b => !b.Source && b.wires.Count(w => w) == 1);
			var before = (bool[])leaf.transformedWires.Clone();
			Tap(leaf.gameObject, 0f);
			Assert.Equal(before, leaf.transformedWires);
			Engine.Frame();
			Assert.Equal(before, leaf.transformedWires.Skip(1).Append(leaf.transformedWires[0]));
			Engine.Run(0.1f);
			Assert.Equal("lightbulb2", Sprite(leaf));
			Assert.All(bulbs.Where(b => b != leaf), b => Assert.Equal("lightbulb", Sprite(b)));

			// The result still comes 1.25 s after the board was first solved: tier 2, 20-40 s, the best stays lower.
			Engine.Run(1.2f);
			Assert.Equal("WELL-DONE score 23 best 3, fun +15 coins +20", Outcome());
		}

		// ---- Pexeso ----

		private static PexesoUnit[] Cards()
		{
			return CurrentPlace.GetComponent<PexesoController>().container.GetComponentsInChildren<PexesoUnit>();
		}

		private static void OpenPair(IEnumerable<PexesoUnit> pair)
		{
			foreach (var card in pair)
			{
				Tap(card.gameObject, 0f);
			}
			Engine.Run(0.6f);
		}

		[Fact]
		public void PexesoClearedThroughFourBoardsIsWonWithAPointAPair()
		{
			Launch();
			var game = Open(MinigamesOnePrefabs.Pexeso());
			var sizes = new List<string>();
			for (int board = 0; board < 4; board++)
			{
				var cards = Cards();
				sizes.Add(cards.Length + " " + game.Timer.text);
				foreach (var pair in cards.GroupBy(c => c.Type))
				{
					Assert.Equal(2, pair.Count());
					OpenPair(pair);
				}
			}
			Assert.Equal(new[] { "4 48", "8 49", "16 49", "24 49" }, sizes);
			Assert.Equal("WELL-DONE score 26 best 26 record, fun +26 coins +26", Outcome());
		}

		[Fact]
		public void PexesoTurnsAMismatchBackAndRunningOutOfTimeLoses()
		{
			Launch();
			Open(MinigamesOnePrefabs.Pexeso());
			var cards = Cards();
			var first = cards[0];
			var second = cards.First(c => c.Type != first.Type);
			var third = cards.First(c => c != first && c != second);
			Tap(first.gameObject, 0f);
			Tap(second.gameObject, 0f);
			Tap(third.gameObject, 0f);
			Assert.Equal("p" + first.Type, first.GetComponent<tk2dSprite>().CurrentSprite.name);
			Assert.False(third.Revealed);
			Engine.Run(0.45f);
			Assert.True(second.Revealed);
			Engine.Run(0.1f);
			Assert.False(first.Revealed || second.Revealed);
			Assert.Equal("pexeso", first.GetComponent<tk2dSprite>().CurrentSprite.name);
			Assert.Equal(0, Addon(CurrentPlace).Score);

			OpenPair(cards.Where(c => c.Type == first.Type));
			Assert.Equal(1, Addon(CurrentPlace).Score);
			Assert.Equal(2, Cards().Length);
			Engine.Run(47f);
			Assert.Null(Result);
			Engine.Run(1f);
			Assert.Equal("0", CurrentPlace.GetComponent<PexesoController>().Timer.text);
			Assert.Equal("GAME-OVER score 1 best 1 record, fun +1 coins +1", Outcome());
		}

		// ---- Puzzle ----

		/// <summary>The screen point (default 1080 x 1920, camera of size 1 at the origin) over a world point.</summary>
		private static Vector3 OnScreen(Vector3 world)
		{
			return new Vector3((world.x / (1080f / 1920f) + 1) / 2 * 1080, (world.y + 1) / 2 * 1920, 0);
		}

		private static Vector3 Home(PuzzleScript piece)
		{
			return piece.transform.parent.position + new Vector3(piece.Position.x * piece.width * 0.63f, piece.Position.y * piece.height * 0.63f, 0);
		}

		/// <summary>
		/// Presses on a loose piece, drags what the game picked to just outside its snap radius (it follows and
		/// stays loose), then onto its home spot, and lets go. Returns the piece.
		/// </summary>
		private static PuzzleScript Drag(PuzzleManager game, float snap)
		{
			Input.SetMouse(OnScreen(game._gen.map.First(p => !p.InPosition).transform.position), true);
			Engine.Frame();
			var piece = game.pick;
			var near = Home(piece) + new Vector3(snap * 1.1f, 0, 0);
			Input.SetMouse(OnScreen(near), true);
			Engine.Frame();
			Assert.False(piece.InPosition);
			Assert.Equal(near.x, piece.transform.position.x, 3);
			Input.SetMouse(OnScreen(Home(piece) + new Vector3(snap * 0.9f, 0, 0)), true);
			Engine.Frame();
			Input.SetMouse(Vector3.zero, false);
			Engine.Frame();
			return piece;
		}

		[Fact]
		public void PuzzleDraggedTogetherPaysByTierAndTime()
		{
			Launch();
			var game = Open(MinigamesOnePrefabs.Puzzle(3));
			var pieces = game._gen.map;
			Assert.Equal(36, pieces.Length);
			Assert.All(pieces.Where(p => p.x % 5 == 0 || p.y % 5 == 0), p => Assert.True(p.InPosition));
			var loose = pieces.Where(p => !p.InPosition).ToArray();
			Assert.InRange(loose.Length, 1, 16);
			Engine.Run(1f);
			Assert.All(loose, p => Assert.Equal(Home(p).y, p.transform.position.y, 3));

			TapToStart(CurrentPlace, 0.1f);
			Engine.Run(2f);
			Assert.All(loose, p => Assert.True(p.transform.localPosition.y > 1.2f));
			while (pieces.Any(p => !p.InPosition))
			{
				// The last piece goes home at 8.06 s of play, tapped at 3.5 s: 8 - 3 whole seconds.
				if (pieces.Count(p => !p.InPosition) == 1)
				{
					Assert.Null(Result);
					Engine.Run(8f - Time.realtimeSinceStartup);
				}
				var piece = Drag(game, 0.15f / 3);
				Assert.True(piece.InPosition);
				Assert.Equal(Home(piece).x, piece.transform.position.x, 3);
			}
			Assert.Equal("WELL-DONE score 5 best 5 record, fun +20 coins +30", Outcome());
		}

		[Fact]
		public void PuzzleOffTheTiersCutsFourByFourAndPaysOneAndOne()
		{
			Launch();
			var game = Open(MinigamesOnePrefabs.Puzzle(1));
			Assert.Equal(16, game._gen.map.Length);
			TapToStart(CurrentPlace, 0.1f);
			Engine.Run(2f);
			while (game._gen.map.Any(p => !p.InPosition))
			{
				Drag(game, 0.15f);
			}
			Engine.Frame();
			Assert.EndsWith("fun +1 coins +1", Outcome());
		}

		// ---- 2048 ----

		private static readonly Vector3[] Swipes = { new Vector3(0, 300), new Vector3(300, 0), new Vector3(0, -300), new Vector3(-300, 0) };

		private static void Swipe(Vector3 move)
		{
			var board = CurrentPlace.transform.FindChild("Board").GetComponent<tk2dUIItem>();
			var from = new Vector3(540, 960, 0);
			Input.SetMouse(from, true);
			board.SimulateDown();
			Input.SetMouse(from + move, false);
			board.SimulateUp();
			Engine.Frame();
		}

		/// <summary>The shown tiles: the cell each stands in, and its value.</summary>
		private static Dictionary<Number2048, (int x, int y, int v)> Tiles()
		{
			Func<float, int> cell = v => (int)Math.Round(v / Game2048.Step + 1.5f);
			return CurrentPlace.GetComponentsInChildren<Number2048>().ToDictionary(t => t, t => (cell(t.transform.localPosition.x), cell(t.transform.localPosition.y), t.Value));
		}

		[Fact]
		public void G2048EndsWhenASwipeLeavesNoFreeCell()
		{
			Launch();
			Open(MinigamesOnePrefabs.G2048());
			Swipe(Swipes[0]);
			Assert.Empty(Tiles());
			TapToStart(CurrentPlace, 0.1f);
			Assert.Equal(2, Tiles().Single().Key.Value);
			for (int i = 0; i < 5000 && Result == null; i++)
			{
				Swipe(Swipes[i % 2 * 2]);
			}
			Engine.Run(0.4f);
			Assert.Equal(16, Tiles().Values.Select(t => (t.x, t.y)).Distinct().Count());
			int score = Addon(CurrentPlace).Score;
			Assert.True(score > 0);
			Assert.Equal("GAME-OVER score " + score + " best " + score + " record, fun +" + score / 100 + " coins +" + score / 50, Outcome());
			Swipe(Swipes[0]);
			Assert.Equal(16, Tiles().Count);
		}

		/// <summary>
		/// Over random swipes: every line is packed against the wall, its values are the old ones with disjoint
		/// neighbouring equal pairs merged from the wall (at least one where such a pair stood), one new 2 stands on a free
		/// cell, and the score is the sum of all merged values (each tile v carries v * (log2 v - 1)).
		/// </summary>
		[Fact]
		public void G2048SwipeMovesTilesToTheWallMergesPairsOnceAndAddsATwo()
		{
			Launch();
			Open(MinigamesOnePrefabs.G2048());
			TapToStart(CurrentPlace, 0.1f);
			Engine.Run(0.4f);
			var random = new System.Random(7);
			for (int i = 0; i < 40 && Result == null; i++)
			{
				int dir = random.Next(4);
				var before = Tiles();
				Swipe(Swipes[dir]);
				Engine.Run(0.4f);
				var after = Tiles();
				var added = after.Keys.Except(before.Keys).Single();
				Assert.Equal(2, added.Value);
				after.Remove(added);
				for (int line = 0; line < 4; line++)
				{
					var old = Line(before, dir, line);
					var now = Line(after, dir, line);
					Assert.Equal(Enumerable.Range(0, now.Count), now.Select(t => t.Item1));
					int j = 0;
					foreach (var v in now.Select(t => t.Item2))
					{
						bool merged = old[j].Item2 != v;
						Assert.True(!merged || (old[j + 1].Item2 == old[j].Item2 && v == 2 * old[j].Item2));
						// Pairs merge from the wall: a tile left alone has no equal tile behind it.
						Assert.True(merged || j + 1 == old.Count || old[j + 1].Item2 != v);
						j += merged ? 2 : 1;
					}
					Assert.Equal(old.Count, j);
					Assert.True(now.Count < old.Count || old.Zip(old.Skip(1)).All(p => p.First.Item2 != p.Second.Item2));
				}
				Assert.Equal(Tiles().Keys.Sum(t => t.Value * ((int)Math.Log2(t.Value) - 1)), Addon(CurrentPlace).Score);
			}
		}

		/// <summary>The tiles of one line along the swipe, as (distance from the wall, value), nearest first.</summary>
		private static List<(int, int)> Line(Dictionary<Number2048, (int x, int y, int v)> tiles, int dir, int line)
		{
			return tiles.Where(t => (dir % 2 == 0 ? t.Value.x : t.Value.y) == line)
				.Select(t => (new[] { 3 - t.Value.y, 3 - t.Value.x, t.Value.y, t.Value.x }[dir], t.Value.v))
				.OrderBy(t => t.Item1).ToList();
		}

		// ---- Find the sad egg ----

		private static SadEggCard[] EggCards()
		{
			return CurrentPlace.GetComponent<SadEggMinigame>()._cardPrefab.transform.parent.GetComponentsInChildren<SadEggCard>();
		}

		[Fact]
		public void SadEggRightCardScoresAndTheRoundTimeRunningOutEndsTheGame()
		{
			Launch();
			var game = Open(MinigamesOnePrefabs.SadEgg());
			TapToStart(CurrentPlace, 0.1f);
			var cards = EggCards();
			Assert.Equal(2, cards.Length);
			Assert.All(cards, c => Assert.StartsWith("Egg0", c.GetComponentsInChildren<Egg>().Single().name));
			var sad = cards.Single(c => c.isSad);
			Assert.InRange(game.timeLeft, 19.8f, 20f);

			Tap(sad.gameObject, 0f);
			Assert.Equal(1, Addon(CurrentPlace).Score);
			Assert.True(sad.particleSystem.isPlaying);
			Engine.Run(2.1f);
			Assert.Equal(4, EggCards().Length);
			Engine.Run(19.8f);
			Assert.Null(Result);
			Engine.Run(0.2f);
			Assert.Equal("GAME-OVER score 1 best 1 record, fun +1 coins +1", Outcome());
		}

		[Fact]
		public void SadEggGridGrowsByTheRuleAndAWrongCardCostsFiveSeconds()
		{
			Launch();
			var game = Open(MinigamesOnePrefabs.SadEgg());
			var frame = game._cardPrefab.transform.parent.GetComponent<tk2dSlicedSprite>();
			TapToStart(CurrentPlace, 0.1f);
			var rounds = new List<string>();
			for (int round = 0; round < 5; round++)
			{
				var cards = EggCards();
				Assert.InRange(game.timeLeft, 19.8f, 20f);
				rounds.Add(cards.Length + "/" + cards.Count(c => c.isSad) + " " + frame.dimensions.y.ToString("0"));
				float time = game.timeLeft;
				Tap(cards.First(c => !c.isSad).gameObject, 0f);
				Assert.Equal(time - 5, game.timeLeft);
				foreach (var card in cards.Where(c => c.isSad))
				{
					Tap(card.gameObject, 0f);
				}
				time = game.timeLeft;
				Tap(cards[0].gameObject, 0f);
				Assert.Equal(time, game.timeLeft);
				Engine.Run(2.1f);
			}
			Assert.Equal(new[] { "2/1 505", "4/1 694", "4/2 694", "4/3 694", "6/1 662" }, rounds);
			Assert.Equal(8, game.score);
		}
	}
}
