using System.Collections.Generic;
using Game.Code.Core.Content.Places;
using Game.Code.Core.Content.Places.Games;
using Game.Code.Core.Content.Places.Games.EggCatching;
using Game.Code.Core.Content.Places.Games.FlappyEgg;
using Game.Code.Core.Content.Places.Games.Rats;
using Game.Code.Core.Content.Places.Games.TimberEgg;
using UnityEngine;
using static Example.OpeningScene;

namespace Game.Tests
{
	/// <summary>
	/// The places of Rats, Flappy Egg, Egg catching, Timber Egg and Don't tap the white tile
	/// (Content/Places/Games/&lt;name&gt;, through MinigamePrefabs.Game). Templates the games copy
	/// live inside the place, so their references point at the loaded game.
	/// </summary>
	public static class MinigamesTwoPrefabs
	{
		/// <summary>Rats whose 1 s clip ends with FinishRatAnimation; a tap sends ClickedOn; hidden stun stars.</summary>
		public static RatMinigame Rats(int count = 3)
		{
			var game = MinigamePrefabs.Game<RatMinigame>("Rats", Minigame.Category.Rats).GetComponent<RatMinigame>();
			game.rats = new List<Rat>();
			for (int i = 0; i < count; i++)
			{
				var rat = Node("Rat" + i, game.gameObject);
				var end = new AnimationEvent { time = 1f, functionName = "FinishRatAnimation" };
				rat.AddComponent<Animation>().AddClip(new AnimationClip(1f, end), "Peek");
				var stars = Node("Stars", rat);
				stars.SetActive(false);
				stars.AddComponent<StunStarScript>();
				Button(rat, "ClickedOn", rat);
				game.rats.Add(rat.AddComponent<Rat>());
			}
			return game;
		}

		/// <summary>A bird (kinematic until the first tap, the egg rides on it), inactive pipe templates at x 2, a Floor.</summary>
		public static FlappyEggMinigame Flappy(FlappyEggMinigame.FlappyBirdType type)
		{
			var game = MinigamePrefabs.Game<FlappyEggMinigame>("Flappy" + type, Minigame.Category.FlappyEgg).GetComponent<FlappyEggMinigame>();
			game.Type = type;
			var bird = Node("Bird", game.gameObject);
			bird.AddComponent<Rigidbody>().isKinematic = true;
			bird.AddComponent<BoxCollider>();
			Node("EggPosition", bird).AddComponent<PositionForMyEgg>();
			var ring = Node("Ring", bird);
			ring.SetActive(false);
			var flappy = bird.AddComponent<FlappyBird>();
			flappy.rings = new List<GameObject> { ring };
			Set(game, "_bird", flappy);
			Set(game, "_forceToAdd", 3f);
			var pipes = Node("Pipes", game.gameObject);
			game.PrefabBot = Pipe("PipeBot", pipes, game, -1);
			game.PrefabTop = Pipe("PipeTop", pipes, game, 1);
			Node("Floor", game.gameObject).AddComponent<BoxCollider>();
			return game;
		}

		private static FlappyPipe Pipe(string name, GameObject parent, FlappyEggMinigame game, float y)
		{
			var go = Node(name, parent);
			go.SetActive(false);
			go.transform.localPosition = new Vector3(2, y, 0);
			go.AddComponent<Rigidbody>().useGravity = false;
			var body = Node("Body", go);
			body.AddComponent<BoxCollider>();
			var pipe = go.AddComponent<FlappyPipe>();
			pipe.minigame = game;
			Set(pipe, "heightSprites", new List<tk2dSlicedSprite> { body.AddComponent<tk2dSlicedSprite>() });
			Set(pipe, "thorn", Node("Thorn", body));
			return pipe;
		}

		/// <summary>A basket (press sends OnDown, draggable) with two arrows, an inactive falling egg template
		/// (its first child the broken egg), and the Ground.</summary>
		public static EggCatchingMinigame EggCatching()
		{
			var game = MinigamePrefabs.Game<EggCatchingMinigame>("EggCatching", Minigame.Category.EggCatching).GetComponent<EggCatchingMinigame>();
			var basket = Node("Basket", game.gameObject);
			game.basket = basket.AddComponent<BoxCollider>();
			basket.AddComponent<tk2dUIDragItem>();
			var press = basket.AddComponent<tk2dUIItem>();
			press.sendMessageTarget = basket;
			press.SendMessageOnDownMethodName = "OnDown";
			var script = basket.AddComponent<BasketScript>();
			Set(script, "arrowLeft", Node("ArrowLeft", basket));
			Set(script, "arrowRight", Node("ArrowRight", basket));
			Set(script, "minigame", game);
			var egg = Node("FallingEgg", game.gameObject);
			egg.SetActive(false);
			egg.AddComponent<MeshRenderer>();
			egg.AddComponent<BoxCollider>();
			egg.AddComponent<Rigidbody>();
			Node("Broken", egg).AddComponent<MeshRenderer>().enabled = false;
			egg.AddComponent<FallingEgg>().minigame = game;
			game._droppedEggPrefab = egg;
			Node("Ground", game.gameObject).AddComponent<BoxCollider>();
			return game;
		}

		/// <summary>Left and right tap areas (the egg stands in the left one), the tree, the axe (axe1/axe2),
		/// the time bar (100 wide) and the layer template with its three branches and trunk.</summary>
		public static TimberEgg Timber()
		{
			var game = MinigamePrefabs.Game<TimberEgg>("TimberEgg", Minigame.Category.TimberEgg).GetComponent<TimberEgg>();
			var root = game.gameObject;
			game.LeftItem = Node("Left", root).AddComponent<tk2dUIItem>();
			game.RightItem = Node("Right", root).AddComponent<tk2dUIItem>();
			game.Egg = Node("EggPosition", game.LeftItem.gameObject).AddComponent<PositionForMyEgg>();
			game.treePosition = Node("Tree", root).transform;
			game.Axe = Node("Axe", root).AddComponent<tk2dSprite>();
			game.Axe.Collection = Collection("axe1", "axe2");
			game.TimeLeftBar = Node("TimeLeft", root).AddComponent<tk2dSlicedSprite>();
			game.TimeLeftBar.dimensions = new Vector2(100, 10);
			var layer = Node("Layer", root);
			var template = layer.AddComponent<TimberLayer>();
			template.leftBranch = Node("LeftBranch", layer).AddComponent<tk2dSprite>();
			template.MiddleBranch = Node("MiddleBranch", layer).AddComponent<tk2dSprite>();
			template.rightBranch = Node("RightBranch", layer).AddComponent<tk2dSprite>();
			template.Phylum = Node("Phylum", layer).AddComponent<tk2dSprite>();
			game.PrefabLayer = template;
			return game;
		}

		/// <summary>The tile template (sliced sprite and tap item come with it) inside the place.</summary>
		public static DontTap DontTap()
		{
			var game = MinigamePrefabs.Game<DontTap>("DontTap", Minigame.Category.DontTapWhite).GetComponent<DontTap>();
			var tile = Node("Tile", game.gameObject).AddComponent<DontTapTile>();
			Set(tile, "minigame", game);
			Set(game, "prefabTile", tile);
			return game;
		}
	}
}
