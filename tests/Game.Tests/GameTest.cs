using System;
using System.IO;
using Example;
using Game.Code.Core.AppData;
using Game.Code.Core.Content;
using Game.Code.Core.Content.Places;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Each test starts the game on a data folder of its own, through the example's opening scene.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "egg-tests-" + Guid.NewGuid().ToString("N"));

		protected GameTest()
		{
			Directory.CreateDirectory(DataPath);
		}

		public void Dispose()
		{
			Directory.Delete(DataPath, true);
		}

		/// <summary>A launch of the game on this test's data folder.</summary>
		protected void Launch()
		{
			OpeningScene.Build(DataPath);
			Engine.Run(0.5f);
		}

		/// <summary>Quits and launches again, as a player restarting the app.</summary>
		protected void Relaunch()
		{
			Engine.Quit();
			Launch();
		}

		protected static Place CurrentPlace
		{
			get { return ContentHandler.Instance.CurrentPlace; }
		}

		protected static PlayerData Player
		{
			get { return PlayerData.Instance; }
		}

		/// <summary>Taps the named child of the current place (or of root), then lets time pass.</summary>
		protected static void Tap(string child, float seconds = 2f)
		{
			Tap(CurrentPlace.transform.FindChild(child).gameObject, seconds);
		}

		protected static void Tap(GameObject button, float seconds = 2f)
		{
			button.GetComponent<tk2dUIItem>().SimulateClick();
			Engine.Run(seconds);
		}
	}
}
