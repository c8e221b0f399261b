/*
 * Checks the start of play: a new player's Play leads from the main menu to the egg shop with the
 * creature dialogue and 2200 coins, and a relaunch keeps saved coins.
 */
using Game.Code.Core.UI.UIScripts.Dialogues;
using Xunit;

namespace Game.Tests
{
	public class StartTests : GameTest
	{
		[Fact]
		public void NewPlayerReachesTheEggShopWithTheCreatureDialogueAnd2200Coins()
		{
			Launch();
			Assert.Equal("MainMenu(Clone)", CurrentPlace.name);

			Tap("Play");

			Assert.Equal("EggShop(Clone)", CurrentPlace.name);
			Assert.False(SelectCreatureDialogue.IsNull);
			Assert.Equal(2200, Player.Currency);
		}

		[Fact]
		public void ReturningPlayerGetsSavedCoinsBackAndTheSecondPlayGoesHome()
		{
			Launch();
			Tap("Play");
			Player.Currency = 1234;
			Relaunch();

			Assert.Equal(1234, Player.Currency);
			// After a relaunch the first Play still shows the main menu; only the second reaches
			// Home.
			Tap("Play");
			Assert.Equal("MainMenu(Clone)", CurrentPlace.name);
			Tap("Play");
			Assert.Equal("Home(Clone)", CurrentPlace.name);
		}
	}
}
