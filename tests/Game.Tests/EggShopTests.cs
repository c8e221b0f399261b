/*
 * Drives the egg shop and the creature picker through the game's own taps, drags and back key,
 * then checks the egg's fields and sprites, the buy button's label and price, the coin balance and
 * what survives a relaunch. ShopWithCreature must come first in a test that reads _lookBefore,
 * since it stores the look before Play. The drag helpers move a slider's strip so the chosen item
 * lands at x = 0, then wait half a second, which the assertions after each DragColor or DragSprite
 * rely on. The creature-purchase tests start from Launch and set ApplicationData.IsTutorial
 * themselves.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Code.Core.AppData;
using Game.Code.Core.Content;
using Game.Code.Core.Content.Characters;
using Game.Code.Core.UI.Controlls.Slider;
using Game.Code.Core.UI.UIScripts;
using Game.Code.Core.UI.UIScripts.Dialogues;
using Game.Code.Core.UI.UIScripts.Shop;
using Independent;
using UnityEngine;
using Xunit;
using static Example.OpeningScene;

namespace Game.Tests
{
	/// <summary>The egg shop's editors and buy button, and choosing the creature to hatch.</summary>
	public class EggShopTests : GameTest
	{
		/// <summary>The egg's look before the shop opened.</summary>
		private int[] _lookBefore;

		/// <summary>
		/// The fields go in a fixed order (skin, eye, pattern id, pattern colour, extra id), so two
		/// looks can be compared element by element with Assert.Equal.
		/// </summary>
		private static int[] Look(Egg egg)
		{
			return new[] { egg._skinColor, egg._eyeBallColor, egg._patternId, egg._patternColor, egg._extraId };
		}

		/// <summary>A new player's first Play, then the tutorial's creature 0 taken.</summary>
		private EggShop ShopWithCreature()
		{
			Launch();
			// Taken before Play, so the snapshot is the look the player had before the shop could
			// change anything.
			_lookBefore = Look(Player.CurrentEgg);
			Tap("Play");
			// Taking the tutorial's default creature closes the picker, and only then is
			// CurrentPlace the egg shop returned here.
			Tap(SelectCreatureDialogue.Instance.DoneButton.gameObject);
			return CurrentPlace.GetComponent<EggShop>();
		}

		private static string Text(string button, string label)
		{
			// FindChild gives null for a missing name, so a wrong button or label name fails the
			// test with a null reference rather than a false assertion.
			return CurrentPlace.transform.FindChild(button).FindChild(label).GetComponent<tk2dTextMesh>().text;
		}

		/// <summary>Drags the slider's strip until item stands at x = 0, then lets go.</summary>
		private static void Drag(Component slider, Component item)
		{
			var strip = slider.transform.FindChild("Strip");
			var drag = strip.GetComponent<tk2dUIDragItem>();
			// Moving the strip by minus the item's world x brings that item to x = 0; for example,
			// an item at x = 1.2 shifts the strip 1.2 to the left. The frame between drag and
			// release lets the drag register before it ends.
			drag.SimulateDrag(strip.position - new Vector3(item.transform.position.x, 0, 0));
			Engine.Frame();
			drag.SimulateRelease();
			// Half a second lets the slider settle and the editor apply the pick before the caller
			// asserts.
			Engine.Run(0.5f);
		}

		private static void DragColor(EggShopEditor editor, int id)
		{
			Drag(editor.colorSlider, editor.colorSlider.ColorSprites[id]);
		}

		private static void DragSprite(SpriteSlider slider, int id)
		{
			Drag(slider, slider.spriteList[id]);
		}

		[Fact]
		public void APricedEyeColourIsBoughtAfterYesAndFinishGoesHomeKeepingIt()
		{
			var shop = ShopWithCreature();
			var egg = Player.CurrentEgg;
			Tap("EyeEditorTab");
			// Eye colour 2 is a priced pick, so the button switches to Buy with a price of 150.
			DragColor(shop.EyeEditor, 2);

			Assert.Equal(2, egg._eyeBallColor);
			Assert.Equal(EggColorConfig.GetInstance().EyeColors[2].color, egg.transform.FindChild("EyeLeft").FindChild("Ball").GetComponent<tk2dSprite>().color);
			Assert.Equal("Buy", Text("BuyButton", "Label"));
			Assert.Equal("150", Text("BuyButton", "Price"));
			Tap("BuyButton");
			// Buy on its own only opens the confirm dialogue, and the balance stays at 2200 until
			// Yes.
			Assert.Equal(2200, Player.Currency);
			Tap(Dialogue.Dialogues.Single().transform.FindChild("Yes").gameObject);

			// 2200 - 150 = 2050.
			Assert.Equal(2050, Player.Currency);
			// The bought swatch has no child left while colour 3 keeps its one, so only the
			// purchased colour changed.
			Assert.Equal(0, shop.EyeEditor.colorSlider.ColorSprites[2].transform.childCount);
			Assert.Equal(1, shop.EyeEditor.colorSlider.ColorSprites[3].transform.childCount);
			Assert.Equal("Finish", Text("BuyButton", "Label"));
			Tap("BuyButton");
			Assert.Equal("Home(Clone)", CurrentPlace.name);
			Assert.Equal(2, Player.CurrentEgg._eyeBallColor);
			// The relaunch checks that both the unlock in EggColorConfig and the egg's eye colour
			// were saved.
			Relaunch();
			Assert.True(EggColorConfig.GetInstance().EyeColors[2].unlocked);
			Assert.Equal(2, Player.CurrentEgg._eyeBallColor);
		}

		[Fact]
		public void PricedPicksOfTwoEditorsAreBoughtTogetherAndKeptAfterFinish()
		{
			var shop = ShopWithCreature();
			Tap("PatternEditorTab");
			DragSprite(shop.PatternEditor.spriteSlider, 2);
			Tap("ExtraEditorTab");
			DragSprite(shop.ExtraEditor.spriteSlider, 2);
			// One Buy covers the picks of both editors under a single Yes.
			Tap("BuyButton");
			Tap(Dialogue.Dialogues.Single().transform.FindChild("Yes").gameObject);

			// 2200 - 1450 = 750, the same total the tab test shows as the price for pattern 2 and
			// extra 2 together.
			Assert.Equal(1450, Player.Currency);
			Assert.Equal(0, shop.PatternEditor.spriteSlider.spriteList[2].transform.childCount);
			Assert.Equal(0, shop.ExtraEditor.spriteSlider.spriteList[2].transform.childCount);
			// A hidden editor keeps its last cost until its tab is shown again.
			Tap("PatternEditorTab");
			Assert.Equal("Finish", Text("BuyButton", "Label"));
			Tap("BuyButton");
			Assert.Equal("Home(Clone)", CurrentPlace.name);
			Assert.Equal(new[] { 2, 2 }, new[] { Player.CurrentEgg._patternId, Player.CurrentEgg._extraId });
		}

		[Fact]
		public void ButtonReadsChooseAfterAFreeChangeAndAnUnaffordablePriceIsGreyAndRefused()
		{
			var shop = ShopWithCreature();
			var background = shop._buttonBackground.color;
			Tap("SkinEditorTab");
			// 1 - skin picks whichever of colours 0 and 1 the egg lacks; for example, skin 0 gives
			// 1. The change is free, so the button reads CHOOSE.
			DragColor(shop.SkinEditor, 1 - Player.CurrentEgg._skinColor);
			Assert.Equal("CHOOSE", Text("BuyButton", "Label"));
			Tap("BuyButton");
			// Confirming a free change keeps the player in the shop and turns the button to
			// Finish.
			Assert.Equal("Finish", Text("BuyButton", "Label"));
			Assert.Equal("EggShop(Clone)", CurrentPlace.name);

			// One coin short of the 400 asked for skin colour 3.
			Player.Currency = 399;
			DragColor(shop.SkinEditor, 3);
			Assert.Equal("Buy", Text("BuyButton", "Label"));
			Assert.Equal("400", Text("BuyButton", "Price"));
			Assert.Equal(Color.gray, shop._buttonBackground.color);
			Tap("BuyButton");
			Assert.Equal("NOT-ENOUGH-COINS", Dialogue.Dialogues.Single().transform.FindChild("Text").GetComponent<tk2dTextMesh>().text);
			Assert.Equal(399, Player.Currency);
			Player.Currency = 400;
			// Once the balance reaches the price, the background returns to its first colour
			// within 0.1 s, so affordability is rechecked over time and not only when a pick is
			// made.
			Engine.Run(0.1f);
			Assert.Equal(background, shop._buttonBackground.color);
		}

		[Fact]
		public void EachTabShowsOnlyItsEditorAndLeavingWithoutFinishRestoresTheLook()
		{
			var shop = ShopWithCreature();
			var egg = Player.CurrentEgg;
			Tap("PatternEditorTab");
			DragSprite(shop.PatternEditor.spriteSlider, 2);
			Tap("ExtraEditorTab");
			// Switching tabs deactivates the editor that was shown before.
			Assert.False(shop.PatternEditor.gameObject.activeSelf);
			DragSprite(shop.ExtraEditor.spriteSlider, 2);
			Assert.Equal("lines2", egg.transform.FindChild("Pattern").GetComponent<tk2dSprite>().CurrentSprite.name);
			Assert.Equal("crown", egg.transform.FindChild("Extra").GetComponent<tk2dSprite>().CurrentSprite.name);
			Assert.Equal("750", Text("BuyButton", "Price"));

			// Escape leaves without Finish, and the 2 s run covers the move home.
			Input.PressKey(KeyCode.Escape);
			Engine.Run(2f);
			Assert.Equal("Home(Clone)", CurrentPlace.name);
			// No coins were taken and every look field is back to the snapshot, so the pattern and
			// extra picks made in the shop were undone.
			Assert.Equal(_lookBefore, Look(egg));
			Assert.Equal(2200, Player.Currency);
			// The Extra sprite also follows the restored id, not only the field.
			Assert.Equal(ExtraNames[egg._extraId], egg.transform.FindChild("Extra").GetComponent<tk2dSprite>().CurrentSprite.name);
		}

		[Fact]
		public void RandomizingPicksOnlyUnlockedChoices()
		{
			var shop = ShopWithCreature();
			// Unlocking eye colour 3 by hand makes it a valid random pick alongside 0 and 1.
			EggColorConfig.GetInstance().EyeColors[3].unlocked = true;
			var eyes = new HashSet<int>();
			var extras = new HashSet<int>();
			for (int i = 0; i < 40; i++)
			{
				shop.RandomizeFromUnlocked();
				Engine.Run(0.2f);
				eyes.Add(Player.CurrentEgg._eyeBallColor);
				extras.Add(Player.CurrentEgg._extraId);
			}
			// Forty rolls must have produced exactly the unlocked eye colours 0, 1 and 3 and the
			// extras 0 and 1, and the still-locked colour 2 never appears.
			Assert.Equal(new[] { 0, 1, 3 }, eyes.OrderBy(e => e));
			Assert.Equal(new[] { 0, 1 }, extras.OrderBy(e => e));
		}

		[Fact]
		public void OutsideTheTutorialBuyingTheShownCreatureUnlocksItForGoodAndSelectsIt()
		{
			Launch();
			// Outside the tutorial the picker shows prices and sells creatures.
			ApplicationData.IsTutorial = false;
			Tap("Play");
			var dialogue = SelectCreatureDialogue.Instance;
			// Creature 0's slot is hidden outside the tutorial.
			Assert.False(dialogue.SpriteSlider.spriteList[0].gameObject.activeSelf);
			Assert.Equal(new[] { "BUBU-NAME", "BUBU-DESCRIPTION", "BIRTH: 3 DAYS", "REWARD: 2000 COINS", "1500" },
				new[] { dialogue.NameLabel, dialogue.DescriptionLabel, dialogue.BirthLabel, dialogue.RewardLabel, dialogue.PriceLabel }.Select(l => l.text));

			Tap(dialogue.UnlockButton.gameObject);
			// 2200 - 1500 = 700, and buying also selects creature 1 and closes the picker.
			Assert.Equal(700, Player.Currency);
			Assert.Equal(1, Player.SelectedCreatureToHatch);
			Assert.True(SelectCreatureDialogue.IsNull);
			Relaunch();
			Assert.True(ContentHandler.Instance.LoadCreature(1).unlocked);
			Assert.Equal(1, Player.SelectedCreatureToHatch);
		}

		[Fact]
		public void ACreatureAboveTheCoinsIsRefusedAndBackLeavesForTheMainMenu()
		{
			Launch();
			ApplicationData.IsTutorial = false;
			Tap("Play");
			var dialogue = SelectCreatureDialogue.Instance;
			DragSprite(dialogue.SpriteSlider, 2);
			// The label abbreviates thousands, and the amount is above the player's 2200 coins.
			Assert.Equal("12.3k", dialogue.PriceLabel.text);
			Tap(dialogue.UnlockButton.gameObject);
			Assert.Equal("NOT-ENOUGH-COINS", Dialogue.Dialogues.Single().transform.FindChild("Text").GetComponent<tk2dTextMesh>().text);
			Assert.Equal(2200, Player.Currency);
			// A refused purchase leaves the selection at -1, the coins untouched and creature 2
			// locked.
			Assert.Equal(-1, Player.SelectedCreatureToHatch);
			Assert.False(ContentHandler.Instance.LoadCreature(2).unlocked);

			// Back from the picker goes to the main menu rather than into the shop.
			Tap(dialogue.transform.FindChild("Back").gameObject);
			Assert.Equal("MainMenu(Clone)", CurrentPlace.name);
		}

		[Fact]
		public void InTheTutorialOnlyCreature0CanBeTakenAndAnOwnedOneIsNotSoldAgain()
		{
			Launch();
			Tap("Play");
			var dialogue = SelectCreatureDialogue.Instance;
			// A second copy, loaded in a frame as the game loads it, goes away and leaves this one and its shop as they are.
			var shop = CurrentPlace;
			new CoroutineInstance(() => Prefabs.Load("UI/Dialogues/SelectCreatureDialogue"), 0f).Start();
			Engine.Run(0.1f);
			Assert.Same(shop, CurrentPlace);
			Assert.False(SelectCreatureDialogue.IsNull);
			// The birth label is hidden in the tutorial.
			Assert.False(dialogue.BirthLabel.gameObject.activeSelf);
			// Asking to buy creature 0, which is owned, brings up CREATURE-ALREADY-OWNED after a
			// frame. The dialogue is closed so the later empty check starts clean.
			dialogue.BuySelectedCreature();
			Engine.Frame();
			Assert.Equal("CREATURE-ALREADY-OWNED", Dialogue.Dialogues.Single().transform.FindChild("Text").GetComponent<tk2dTextMesh>().text);
			Dialogue.Dialogues.Single().Close();

			DragSprite(dialogue.SpriteSlider, 1);
			Assert.Equal("BUBU-NAME", dialogue.NameLabel.text);
			// In the tutorial, Unlock on creature 1 does nothing: no dialogue, no coins spent, the
			// picker stays open and nothing is selected.
			Tap(dialogue.UnlockButton.gameObject);
			Assert.Empty(Dialogue.Dialogues);
			Assert.Equal(2200, Player.Currency);
			Assert.False(SelectCreatureDialogue.IsNull);
			Assert.Equal(-1, Player.SelectedCreatureToHatch);
		}
	}
}
