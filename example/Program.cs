/*
 * Plays the game with no one at the controls, in two launches on one data folder. Each launch
 * builds the opening scene, moves game time forward with Engine.Run and presses buttons by
 * simulating clicks on their tk2dUIItem. After each step, Report prints the current place and the
 * current egg's coins and stats.
 */
using System;
using Game.Code.Core.AppData;
using Game.Code.Core.Content;
using Game.Code.Core.UI.UIScripts.Dialogues;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// The start of the game: two launches on one data folder (default ./save), each played the way a
	/// player would, from the main menu to quitting. On a new folder the first launch is a new player.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			// A relative argument, or the default "save", is resolved against the current
			// directory, so both launches and the printed path name one absolute folder.
			string dataPath = System.IO.Path.GetFullPath(args.Length > 0 ? args[0] : "save");
			System.IO.Directory.CreateDirectory(dataPath);
			for (int launch = 1; launch <= 2; launch++)
			{
				Console.WriteLine("== Launch " + launch + " on " + dataPath);
				PlaySession(dataPath);
			}
		}

		public static void PlaySession(string dataPath)
		{
			OpeningScene.Build(dataPath);
			Engine.Run(0.5f);
			Report("started");

			Tap(CurrentPlace().transform.FindChild("Play").gameObject);
			Engine.Run(2f);
			Report("pressed Play");

			if (!SelectCreatureDialogue.IsNull)
			{
				Tap(SelectCreatureDialogue.Instance.DoneButton.gameObject);
				Engine.Run(1f);
				Report("chose creature " + PlayerData.Instance.SelectedCreature.ItemName);
				// At most five presses, stopping early once the current place is named
				// "Home(Clone)". A place that is still not Home after five presses goes straight
				// on to the minute of play.
				for (int press = 0; press < 5 && CurrentPlace().name != "Home(Clone)"; press++)
				{
					Tap(CurrentPlace().transform.FindChild("BuyButton").gameObject);
					Engine.Run(2f);
					Report("pressed the egg shop's button");
				}
			}
			else if (CurrentPlace().name == "MainMenu(Clone)")
			{
				Tap(CurrentPlace().transform.FindChild("Play").gameObject);
				Engine.Run(2f);
				Report("pressed Play again");
			}

			// With 0.02 s frames this is 3000 frames. Quit then saves, and the next launch starts
			// from that saved data.
			Engine.Run(60f);
			Report("a minute later");
			Engine.Quit();
			Console.WriteLine("quit, data saved");
		}

		private static Game.Code.Core.Content.Places.Place CurrentPlace()
		{
			return ContentHandler.Instance.CurrentPlace;
		}

		private static void Tap(GameObject button)
		{
			button.GetComponent<tk2dUIItem>().SimulateClick();
		}

		private static void Report(string step)
		{
			var egg = PlayerData.Instance.CurrentEgg;
			var place = CurrentPlace();
			// A null place prints as "(moving)". Otherwise the "(Clone)" suffix is cut from the
			// name.
			Console.WriteLine("-- " + step + ": place " + (place != null ? place.name.Replace("(Clone)", string.Empty) : "(moving)")
				+ ", coins " + PlayerData.Instance.Currency + ", hunger " + egg.hunger + ", fun " + egg.fun + ", health " + egg.health
				+ ", looks skin " + egg._skinColor + " eyes " + egg._eyeBallColor + " pattern " + egg._patternId + "/" + egg._patternColor + " extra " + egg._extraId);
		}
	}
}
