using System.Collections.Generic;
using Game.Code.Core.Content.Places;
using Game.Code.Core.Content.Places.Games;
using Game.Code.Core.UI.Controlls;
using Game.Code.Core.UI.UIScripts;
using Game.Code.Core.UI.UIScripts.Labels;
using UnityEngine;
using PlaceType = Game.Code.Core.Content.Places.Place.PlaceType;
using static Example.OpeningScene;

namespace Game.Tests
{
	/// <summary>
	/// What the minigames share: the overlay UI/Controls/MinigameAddon, the wait-or-pay and result dialogues,
	/// the table shop (TablePrefabs) and the Playground place listing the minigames registered with Game.
	/// Either order works: Game adds to an already registered Playground, Register lists the games so far.
	/// </summary>
	public static class MinigamePrefabs
	{
		private static readonly List<Minigame> _games = new List<Minigame>();

		public static Playground Register()
		{
			TablePrefabs.Register();
			var addon = Prefab("UI/Controls/MinigameAddon");
			var score = Value(addon, "Score");
			var time = Value(addon, "Time");
			var lives = Value(addon, "Lives");
			var tap = Node("TapToStart", addon);
			Button(tap, "ClickOnTapToStart", addon);
			var minigameAddon = addon.AddComponent<MinigameAddon>();
			Set(minigameAddon, "scoreValue", score);
			Set(minigameAddon, "timeValue", time);
			Set(minigameAddon, "livesValue", lives);
			Set(minigameAddon, "TapToStart", tap);

			// The wait-or-pay question: the seconds left, and the price, swapped for "Play" when the lock lapses.
			var wait = Dialogue("NotePlayerHasToWaitOrPay", true);
			var timer = Label(wait.gameObject, "Timer");
			Set(timer.gameObject.AddComponent<MiniGameTimer>(), "dialogue", wait);
			var priceNode = Node("Price", wait.gameObject);
			var pay = Node("Pay", priceNode);
			var play = Node("Play", priceNode);
			play.SetActive(false);
			var price = priceNode.AddComponent<MiniGamePrice>();
			price.label = Label(pay, "Value");
			price.ObjectToDisable = pay;
			price.ObjectToEnable = play;

			var won = Dialogue("NotifyPlayerWonMinigame", false);
			var wonScore = Label(won.gameObject, "Score");
			Set(won, "_score", wonScore);
			Set(won, "_highScore", Label(won.gameObject, "HighScore"));
			var record = Node("NewRecord", won.gameObject);
			record.AddComponent<tk2dSprite>();
			Set(won, "_newRecord", record);
			var share = Node("Share", won.gameObject);
			Button(share, "ShareFB", share);
			share.AddComponent<ShareMinigameScore>().TextMesh = wonScore;
			var back = Node("Back", won.gameObject);
			Button(back, "OpenPlaygroundWithShop", back);
			back.AddComponent<SimpleButton>();

			var root = Prefab("Content/Places/Playground");
			Node("EggPosition", root).AddComponent<PositionForMyEgg>();
			Button(Node("Games", root), "OpenGames", root);
			var playground = root.AddComponent<Playground>();
			playground.type = PlaceType.Home;
			_games.RemoveAll(g => g == null);
			Set(playground, "games", new List<Minigame>(_games));
			return playground;
		}

		/// <summary>
		/// The place Content/Places/Games/name: a Place of type Minigame and T on its root, named name.ToUpper().
		/// Returns the root for the game's own pieces; root.GetComponent&lt;T&gt;() gives the game.
		/// </summary>
		public static GameObject Game<T>(string name, Minigame.Category category) where T : Minigame
		{
			var root = Prefab("Content/Places/Games/" + name);
			root.AddComponent<Place>().type = PlaceType.Minigame;
			var game = root.AddComponent<T>();
			Set(game, "_name", name.ToUpperInvariant());
			game.category = category;
			_games.Add(game);
			var playground = Resources.Load("Content/Places/Playground") as GameObject;
			if (playground != null)
			{
				((List<Minigame>)typeof(Playground).GetField("games", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(playground.GetComponent<Playground>())).Add(game);
			}
			return root;
		}

		private static tk2dTextMesh Value(GameObject addon, string name)
		{
			var value = Label(Node(name, addon), "Value");
			value.text = "0";
			return value;
		}

		private static Dialogue Dialogue(string factory, bool question)
		{
			var root = Prefab("UI/Dialogues/" + factory);
			Button(Node("Yes", root), question ? "ClickYes" : "ClickNo", root);
			if (question)
			{
				Button(Node("No", root), "ClickNo", root);
			}
			var dialogue = root.AddComponent<Dialogue>();
			Set(dialogue, "_text", Label(root, "Text"));
			return dialogue;
		}
	}
}
