using System.Linq;
using Game.Code.Core.Content.Places.Games;
using Game.Code.Core.UI.UIScripts;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>A minigame opened as a Playground tile opens it, with the egg's fun at 50 and the coins remembered.</summary>
	public abstract class MinigameTest : GameTest
	{
		protected float _coins;
		protected int _fun;

		protected T Open<T>(T asset) where T : Minigame
		{
			MinigamePrefabs.Register();
			_coins = Player.Currency;
			Player.CurrentEgg.fun = 50;
			_fun = 50;
			asset.OnAction();
			Engine.Run(2f);
			return CurrentPlace.GetComponent<T>();
		}

		protected static MinigameAddon Addon(Component game)
		{
			return game.GetComponentsInChildren<MinigameAddon>()[0];
		}

		protected static void TapToStart(Component game, float seconds = 0f)
		{
			Tap(Addon(game).transform.FindChild("TapToStart").gameObject, seconds);
		}

		/// <summary>The result dialogue; a second one would fail the lookup.</summary>
		protected static Dialogue Result
		{
			get { return Dialogue.Dialogues.SingleOrDefault(d => d.name.StartsWith("NotifyPlayerWonMinigame")); }
		}
	}
}
