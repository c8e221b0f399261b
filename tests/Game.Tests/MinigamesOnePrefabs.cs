using Game.Code.Core.Content.Characters;
using Game.Code.Core.Content.Places.Games;
using Game.Code.Core.Content.Places.Games._2048;
using Game.Code.Core.Content.Places.Games.Lights;
using Game.Code.Core.Content.Places.Games.Pexeso;
using Game.Code.Core.Content.Places.Games.Puzzle;
using Game.Code.Core.Content.Places.Games.SadEgg;
using GaldaLin.Game.Code.Scripts;
using UnityEngine;
using static Example.OpeningScene;

namespace Game.Tests
{
	/// <summary>
	/// The places of Lights, Pexeso, Puzzle, 2048 and Find the sad egg (Content/Places/Games/&lt;name&gt;, through
	/// MinigamePrefabs.Game) with the pieces each script looks up. Each returns the game on the prefab asset.
	/// </summary>
	public static class MinigamesOnePrefabs
	{
		/// <summary>A bulb container and a bulb template: sprite lightbulb/lightbulb2, six wires, a tap sends ClickOn.</summary>
		public static BulbMinigame Lights(int difficulty)
		{
			var game = MinigamePrefabs.Game<BulbMinigame>("Lights", Minigame.Category.Lights).GetComponent<BulbMinigame>();
			game.difficulty = difficulty;
			game.container = Node("Bulbs", game.gameObject).transform;
			var bulb = FieldAsset("Bulb");
			var wires = Node("Wires", bulb);
			for (int i = 0; i < 6; i++)
			{
				Node("Wire" + i, wires).AddComponent<MeshRenderer>();
			}
			Button(bulb, "ClickOn", bulb);
			var script = bulb.AddComponent<Bulb>();
			script._wiresTransform = wires.transform;
			script._sprite = bulb.AddComponent<tk2dSprite>();
			script._sprite.Collection = Collection("lightbulb", "lightbulb2");
			game.exampleObject = bulb;
			return game;
		}

		/// <summary>The timer label, the card container and a hidden card template (back "pexeso", faces p1..p12).</summary>
		public static PexesoController Pexeso()
		{
			var game = MinigamePrefabs.Game<PexesoController>("Pexeso", Minigame.Category.Pexeso).GetComponent<PexesoController>();
			game.Timer = Label(game.gameObject, "Timer");
			game.container = Node("Cards", game.gameObject).transform;
			var card = Node("Card", game.gameObject);
			card.SetActive(false);
			var names = new string[13];
			names[0] = "pexeso";
			for (int i = 1; i < 13; i++)
			{
				names[i] = "p" + i;
			}
			card.AddComponent<tk2dSprite>().Collection = Collection(names);
			Button(card, "OnClick", card);
			card.AddComponent<PexesoUnit>().controller = game;
			game.prefab = card;
			return game;
		}

		/// <summary>
		/// The thumbnail "Kitten-tmb", a blank image at Content/Places/Games/Puzzles/Kitten, and the piece
		/// generator (at -0.45, -0.9, unscaled: the snap compares world offsets) with a quad piece template.
		/// </summary>
		public static PuzzleManager Puzzle(int difficulty)
		{
			var game = MinigamePrefabs.Game<PuzzleManager>("Puzzle", Minigame.Category.Puzzle).GetComponent<PuzzleManager>();
			game.difficulty = difficulty;
			var image = new Texture2D(4, 4, TextureFormat.RGB24, false);
			Resources.Add("Content/Places/Games/Puzzles/Kitten", image);
			var thumbnail = new Texture2D(2, 2, TextureFormat.RGB24, false);
			thumbnail.name = "Kitten-tmb";
			Set(game, "_texture", thumbnail);
			var pieces = Node("Pieces", game.gameObject);
			pieces.transform.localPosition = new Vector3(-0.45f, -0.9f, 0);
			game._gen = pieces.AddComponent<PuzzleGeneratorScript>();
			game._gen.minigame = game;
			var piece = FieldAsset("Piece");
			piece.AddComponent<MeshFilter>();
			piece.AddComponent<MeshRenderer>();
			piece.AddComponent<PuzzleScript>();
			game._gen.PuzzlePrefab = piece;
			return game;
		}

		/// <summary>The swipe area and the tile template, placed at cell (0, 0) as Number2048.Move centres cells.</summary>
		public static Game2048 G2048()
		{
			var game = MinigamePrefabs.Game<Game2048>("2048", Minigame.Category.G2048).GetComponent<Game2048>();
			Set(game, "uiItem", Node("Board", game.gameObject).AddComponent<tk2dUIItem>());
			var tile = Node("Number", game.gameObject);
			tile.transform.localPosition = new Vector3(-1.5f * Game2048.Step, -1.5f * Game2048.Step, 0);
			game.prefab = tile.AddComponent<Number2048>();
			Set(game.prefab, "sliced", tile.AddComponent<tk2dSlicedSprite>());
			Set(game.prefab, "text", Label(tile, "Value"));
			return game;
		}

		/// <summary>The time label and the card container (fitted sliced sprite) with a hidden card template.</summary>
		public static SadEggMinigame SadEgg()
		{
			var game = MinigamePrefabs.Game<SadEggMinigame>("SadEgg", Minigame.Category.SadEgg).GetComponent<SadEggMinigame>();
			game._timeLabel = Label(game.gameObject, "Time");
			var cards = Node("Cards", game.gameObject);
			cards.AddComponent<tk2dSlicedSprite>();
			cards.AddComponent<SlicedSpriteFitBounds>();
			var card = Node("Card", cards);
			card.SetActive(false);
			Button(card, "ClickedOn", card);
			card.AddComponent<ParticleSystem>();
			var script = card.AddComponent<SadEggCard>();
			Set(script, "_background", card.AddComponent<tk2dSlicedSprite>());
			Set(script, "_egg", Node("Egg", card).AddComponent<Egg>());
			game._cardPrefab = script;
			return game;
		}
	}
}
