/*
 * Builds the restaurant, hospital and bathroom prefabs from nodes in code, then plays a new
 * player's run into one of them. The tests check buying from the table shop, dragging bought items
 * onto the egg's mouth, and washing. StartIn reaches a place through a SimpleButton sent the
 * message Open plus the place name. Counter wires a BoughtItem with a drag handle, mesh, amount
 * label and two arrow buttons. Feed drags the counter's item next to the mouth and releases it a
 * frame later. The asserts read the egg's stats, Player's bought lists, particle play states and
 * the sounds held by SoundManager.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.Code.Core.AppData;
using Game.Code.Core.Content.Characters.Ext;
using Game.Code.Core.Content.Objects;
using Game.Code.Core.Content.Places;
using Game.Code.Core.Content.Places.Bathroom;
using Game.Code.Core.Content.ShopItems;
using Game.Code.Core.UI.Controlls;
using Game.Code.Core.UI.UIScripts;
using Game.Code.Core.UI.UIScripts.Table;
using SoundEffects;
using UnityEngine;
using Xunit;
using static Example.OpeningScene;
using PlaceType = Game.Code.Core.Content.Places.Place.PlaceType;

namespace Game.Tests
{
	/// <summary>Feeding (restaurant), doctoring (hospital) and washing (bathroom) the egg.</summary>
	public class CareTests : GameTest
	{
		/// <summary>A new player's first run, then the place reached through the SimpleButton handler.</summary>
		private void StartIn(string place)
		{
			Launch();
			TablePrefabs.Register();
			// All three places are registered before Play, so any of them can be opened by name.
			Counter<Restaurant>("Restaurant", PlaceType.Restaurant);
			Counter<Hospital>("Hospital", PlaceType.Hospital);
			BuildBathroom();
			Tap("Play");
			// The button targets its own node, so its message reaches the SimpleButton added
			// there, which switches to the named place.
			var go = Node("Open" + place, null);
			go.AddComponent<SimpleButton>();
			Tap(Button(go, "Open" + place, go).gameObject);
			Assert.Equal(place + "(Clone)", CurrentPlace.name);
		}

		/// <summary>The menu button, the egg's spot and the counter with the bought item and its arrows.</summary>
		private static void Counter<T>(string name, PlaceType type) where T : MonoBehaviour
		{
			var root = Place(name, type);
			root.AddComponent<T>();
			Button(Node("Menu", root), "OpenMenu", root);
			Node("EggPosition", root).AddComponent<PositionForMyEgg>();
			var go = Node("BoughtItem", root);
			// (1, -1, 0) is the counter spot the item returns to after a missed drop.
			go.transform.localPosition = new Vector3(1, -1, 0);
			go.AddComponent<MeshRenderer>();
			// Drag messages go to this same node, where BoughtItem sits.
			go.AddComponent<tk2dUIDragItem>().sendMessageTarget = go;
			var item = go.AddComponent<BoughtItem>();
			item.mesh = go.AddComponent<MeshFilter>();
			item.amountLabel = Label(go, "Amount");
			// The arrows sit beside the counter and send the pointer messages to the item's node.
			item.arrowLeft = Button(Node("Left", root), "DecreasePointer", go).gameObject;
			item.arrowRight = Button(Node("Right", root), "IncreasePointer", go).gameObject;
		}

		private static void BuildBathroom()
		{
			var root = Prefab("Content/Places/Bathroom");
			Node("EggPosition", root).AddComponent<PositionForMyEgg>();
			var soap = Node("Soap", root);
			// (1.5, -1, 0) is where released soap returns.
			soap.transform.localPosition = new Vector3(1.5f, -1, 0);
			soap.AddComponent<tk2dUIDragItem>();
			soap.AddComponent<Soap>();
			var flood = Node("Flood", root);
			// The flood starts at zero scale. The shower grows it to 1, and turning the shower off
			// shrinks it back to 0.
			flood.transform.localScale = Vector3.zero;
			var bathroom = root.AddComponent<Bathroom>();
			// Set is given Bathroom's member names as they stand, purpureBubbleSystem included.
			Set(bathroom, "Water", Node("Water", root).AddComponent<SpriteRenderer>());
			Set(bathroom, "Flood", flood.AddComponent<SpriteRenderer>());
			Set(bathroom, "Soap", soap.AddComponent<SpriteRenderer>());
			Set(bathroom, "BluebubbleSystem", Node("Blue", root).AddComponent<ParticleSystem>());
			Set(bathroom, "purpureBubbleSystem", Node("Purple", root).AddComponent<ParticleSystem>());
			Button(Node("Shower", root), "OnShowerClick", root);
		}

		private static List<CategoryCard> Cards
		{
			// The category cards of the table shop opened last.
			get { return TableShop.LastestShop.CatManager.cards; }
		}

		/// <summary>Opens the card and taps its tile of the named item.</summary>
		private static void Buy(int card, string item, int times = 1)
		{
			var c = Cards[card];
			// A closed card is opened first. Each tile tap then buys one more of the item, with
			// 0.1 s for the shop to react.
			if (!c.opened)
			{
				Tap(c.gameObject, 0.1f);
			}
			for (int i = 0; i < times; i++)
			{
				Tap(c.tiles.First(t => t.item.ItemName == item).gameObject, 0.1f);
			}
		}

		private static BoughtItem Item
		{
			// The counter item of whichever place is current.
			get { return CurrentPlace.transform.FindChild("BoughtItem").GetComponent<BoughtItem>(); }
		}

		/// <summary>Drags the counter's item by dx from the egg's mouth and lets go.</summary>
		private static void Feed(float dx = 0)
		{
			var drag = Item.GetComponent<tk2dUIDragItem>();
			// Drops within 0.5 of the mouth are eaten: 0.45 is eaten in the restaurant test and
			// 0.6 is not.
			drag.SimulateDrag(Player.CurrentEgg.mouthMesh.transform.position + new Vector3(dx, 0, 0));
			// The frame between drag and release lets the egg open its mouth before the drop is
			// judged.
			Engine.Frame();
			drag.SimulateRelease();
			Engine.Frame();
		}

		private static bool MouthPlays(string clip)
		{
			// True while any Animation under the egg plays the clip, such as Eat.
			return Player.CurrentEgg.GetComponentsInChildren<Animation>().Any(a => a.IsPlaying(clip));
		}

		[Fact]
		public void RestaurantSellsFoodPerCategoryAndTheEggEatsItFromTheCounter()
		{
			StartIn("Restaurant");
			Tap("Menu");

			// Five cards in this order, before any purchase.
			Assert.Equal(new[] { "Fruits", "Vegetables", "Fast food", "Deserts", "Drinks" }, Cards.Select(c => c.title.text));
			for (int k = 0; k < 5; k++)
			{
				// Food0 (a fruit) is free and so not on sale.
				var expected = Enumerable.Range(1, 24).Where(i => i % 5 == k).Select(i => "FOOD" + i);
				// Food i goes to card i mod 5, so Fruits holds 5, 10, 15 and 20, Vegetables 1, 6,
				// 11, 16 and 21, and Deserts 3, 8, 13, 18 and 23.
				Assert.Equal(expected, Cards[k].items.Select(i => i.ItemName));
				Assert.Equal(expected, Cards[k].tiles.Select(t => t.item.ItemName));
			}

			// Two FOOD3 at 30 each take 2200 to 2140 and are kept as one entry with amount 2.
			Buy(3, "FOOD3", 2);
			Assert.Equal(2200 - 2 * 30, Player.Currency);
			var food = Assert.Single(Player.BoughtFood);
			Assert.Equal(("FOOD3", 2), (food.ItemName, food.amount));
			// FOOD3 is the first tile of Deserts, and both its tile and the counter show the
			// amount.
			var tile = Cards[3].tiles[0];
			Assert.Equal("2x", tile.transform.FindChild("Amount label").GetComponent<tk2dTextMesh>().text);
			Assert.Same(food, Item.item);
			Assert.Equal("2x", Item.amountLabel.text);

			// One feed at 0.45 from the mouth raises hunger by 8 and uses one of the two items.
			int hunger = Player.CurrentEgg.hunger;
			var drag = Item.GetComponent<tk2dUIDragItem>();
			drag.SimulateDrag(Player.CurrentEgg.mouthMesh.transform.position + new Vector3(0.45f, 0, 0));
			Engine.Frame();
			Assert.True(Player.CurrentEgg.GetComponent<EmotionController>().MouthIsOpened);
			drag.SimulateRelease();
			Engine.Frame();
			Assert.Equal(hunger + 8, Player.CurrentEgg.hunger);
			Assert.Equal(1, food.amount);
			Assert.True(MouthPlays("Eat"));
		}

		[Fact]
		public void TooFewCoinsBuyNothingButAnEqualBalanceIsEnough()
		{
			StartIn("Restaurant");
			Tap("Menu");
			// 29 is one short of FOOD3's price of 30, so the buy fails with the NOT-ENOUGH-COINS
			// dialogue. Exactly 30 buys it and leaves 0.
			Player.Currency = 29;
			Buy(3, "FOOD3");

			Assert.Empty(Player.BoughtFood);
			Assert.Equal(29, Player.Currency);
			Assert.Contains(Dialogue.Dialogues, d => d.transform.FindChild("Text").GetComponent<tk2dTextMesh>().text == "NOT-ENOUGH-COINS");

			Player.Currency = 30;
			Buy(3, "FOOD3");
			Assert.Single(Player.BoughtFood);
			Assert.Equal(0, Player.Currency);
		}

		[Fact]
		public void CounterCyclesThroughBoughtFoodAndDropsWhatIsUsedUp()
		{
			StartIn("Restaurant");
			Tap("Menu");
			Buy(3, "FOOD3");
			Buy(3, "FOOD8", 2);
			// With two foods bought the right arrow shows. The pointer wraps both ways: FOOD3,
			// then right to FOOD8, right to FOOD3, and left to FOOD8.
			Assert.True(Item.arrowRight.activeSelf);
			Assert.Equal("FOOD3", Item.item.ItemName);
			Tap("Right", 0.1f);
			Assert.Equal("FOOD8", Item.item.ItemName);
			Tap("Right", 0.1f);
			Assert.Equal("FOOD3", Item.item.ItemName);
			Tap("Left", 0.1f);
			Assert.Equal("FOOD8", Item.item.ItemName);

			// Let go beyond 0.5 of the mouth: not eaten, and the item goes back to its place.
			Feed(0.6f);
			// FOOD8 is entry 1 and still has both of its items.
			Assert.Equal(2, Player.BoughtFood[1].amount);
			Assert.Equal(new Vector3(1, -1, 0), Item.transform.localPosition);

			// Two feeds use up FOOD8, leaving only FOOD3, and the right arrow hides. A frame later
			// the counter shows FOOD3.
			Feed();
			Feed();
			Assert.Equal("FOOD3", Assert.Single(Player.BoughtFood).ItemName);
			Assert.False(Item.arrowRight.activeSelf);
			Engine.Frame();
			Assert.Equal("FOOD3", Item.item.ItemName);

			// Eating the last FOOD3 empties the list. After a frame the counter has no item and
			// its mesh renderer is off.
			Feed();
			Assert.Empty(Player.BoughtFood);
			Engine.Frame();
			Assert.Null(Item.item);
			Assert.False(Item.mesh.renderer.enabled);
		}

		[Fact]
		public void HospitalSellsMedicinePerCategoryAndEachRaisesItsStat()
		{
			StartIn("Hospital");
			Tap("Menu");

			// Categories cycle Medicine, Elixir, Elixier, Vitamin: the Elixier ones have no tab.
			Assert.Equal(new[] { "Vitamines", "Medicines", "Elixirs" }, Cards.Select(c => c.title.text));
			// By id mod 4, Vitamin holds 3, 7 and 11, Medicine 0, 4, 8 and 12, and Elixir 1, 5, 9
			// and 13. Ids 2, 6 and 10 appear on no card.
			Assert.Equal(new[] { 3, 7, 11 }, Cards[0].items.Select(i => i.getId()));
			Assert.Equal(new[] { 0, 4, 8, 12 }, Cards[1].items.Select(i => i.getId()));
			Assert.Equal(new[] { 1, 5, 9, 13 }, Cards[2].items.Select(i => i.getId()));

			// Buff types cycle Health, Fun, Hunger.
			Buy(1, "MEDICINE0");
			Buy(2, "MEDICINE1");
			Buy(2, "MEDICINE5");
			// The prices are 20, 30 and 70. By id mod 3 the buffs are health, fun and hunger, so
			// the three feeds below, taken in bought order, raise health by 10, fun by 11 and
			// hunger by 15.
			Assert.Equal(2200 - 20 - 30 - 70, Player.Currency);
			Assert.True(Cards[2].tiles[0].FunIcon.gameObject.activeSelf);
			var egg = Player.CurrentEgg;
			int health = egg.health, fun = egg.fun, hunger = egg.hunger;

			Feed();
			Assert.Equal(health + 10, egg.health);
			Feed();
			Assert.Equal(fun + 11, egg.fun);
			// The fun medicine also sets drugTime to 4, checked to one decimal place.
			Assert.Equal(4f, egg.GetComponent<EmotionController>().drugTime, 1);
			Feed();
			Assert.Equal(hunger + 15, egg.hunger);
			Assert.Empty(Player.BoughtMedicine);
		}

		[Fact]
		public void HospitalCoughsAfterASecondThenEvery10To20Seconds()
		{
			// Coughs are found in Console output: each "Cough" line records Time.time.
			var coughs = new CoughLog();
			var console = System.Console.Out;
			System.Console.SetOut(coughs);
			try
			{
				StartIn("Hospital");
				float opened = Time.time;
				Engine.Run(60f);
				// opened is read after StartIn has already advanced time, so the first cough may
				// come up to 1.5 s before it.
				Assert.InRange(coughs.At[0] - opened, -1.5f, 1f);
				for (int i = 1; i < coughs.At.Count; i++)
				{
					// Gaps of 10 to 20 s, with a small margin for frame time.
					Assert.InRange(coughs.At[i] - coughs.At[i - 1], 9.99f, 20.03f);
				}
				Assert.InRange(coughs.At.Count, 4, 7);
			}
			finally
			{
				// Restored in finally, so a failing assert does not leave later output going into
				// the log.
				System.Console.SetOut(console);
			}
		}

		private class CoughLog : StringWriter
		{
			/// <summary>
			/// Only WriteLine(string) is overridden; any other write goes to the StringWriter and
			/// is never read.
			/// </summary>
			public readonly List<float> At = new List<float>();

			public override void WriteLine(string value)
			{
				if (value == "Cough")
				{
					At.Add(Time.time);
				}
			}
		}

		[Fact]
		public void TutorialStepsMoveOnBuyingAndOnFeeding()
		{
			StartIn("Restaurant");
			var tutorial = Game.Code.Core.AppData.Tutorial.Instance;
			// Both states start at 1. Buying moves a place's state to 3 and closes the shop, and
			// feeding moves it to 4, while the other place's state stays where it was.
			tutorial.RestaurantState = 1;
			tutorial.HospitalState = 1;
			Tap("Menu");
			Buy(3, "FOOD3");
			Assert.Equal(3, tutorial.RestaurantState);
			Assert.True(TableShop.LastestShop == null);
			Feed();
			Assert.Equal(4, tutorial.RestaurantState);
			Assert.Equal(1, tutorial.HospitalState);

			// Opens the hospital the same way StartIn opens a place.
			var go = Node("OpenHospital", null);
			go.AddComponent<SimpleButton>();
			Tap(Button(go, "OpenHospital", go).gameObject);
			Tap("Menu");
			Buy(1, "MEDICINE0");
			Assert.Equal(3, tutorial.HospitalState);
			Assert.True(TableShop.LastestShop == null);
			Feed();
			Assert.Equal(4, tutorial.HospitalState);
		}

		[Fact]
		public void ShowerAndSoapTogetherWashTheEggAndLeavingStopsTheSounds()
		{
			StartIn("Bathroom");
			var bathroom = (Bathroom)CurrentPlace;
			var egg = Player.CurrentEgg;
			// Starting dirt of 50 leaves room to watch it fall.
			egg.Dirt = 50;
			var water = SoundManager.GetInstance().GetSound("Water");
			var soapSound = SoundManager.GetInstance().GetSound("Soap");
			var flood = CurrentPlace.transform.FindChild("Flood");

			// One second of shower turns the water on, plays the blue bubbles and the water sound,
			// partly grows the flood, and leaves dirt within 0.1. Another 1.1 s grows the flood to
			// full.
			Tap("Shower", 1f);
			Assert.True(CurrentPlace.transform.FindChild("Water").gameObject.activeSelf);
			Assert.True(Particles("Blue").isPlaying && water.isPlaying);
			Assert.InRange(flood.localScale.x, 0.1f, 0.9f);
			Assert.InRange(egg.Dirt, 50f, 50.1f);
			Engine.Run(1.1f);
			Assert.Equal(1f, flood.localScale.x, 2);

			var soap = CurrentPlace.transform.FindChild("Soap").GetComponent<tk2dUIDragItem>();
			// Soap held 0.65 from the egg while the shower runs: one second plays the purple
			// bubbles and the soap sound and takes dirt from 50 to about 25–26.
			soap.SimulateDrag(egg.transform.position + new Vector3(0.65f, 0, 0));
			Engine.Run(1f);
			Assert.True(Particles("Purple").isPlaying && soapSound.isPlaying);
			Assert.InRange(egg.Dirt, 25f, 26.1f);

			var leave = Node("OpenHome", null);
			leave.AddComponent<SimpleButton>();
			// Leaving through OpenHome stops both sounds and destroys the bathroom, which then
			// compares equal to null.
			Tap(Button(leave, "OpenHome", leave).gameObject);
			Assert.False(water.isPlaying || soapSound.isPlaying);
			Assert.False(bathroom != null);
		}

		[Fact]
		public void ShowerOffUndoesTheShowerAndTheReleasedSoapGoesHome()
		{
			StartIn("Bathroom");
			var egg = Player.CurrentEgg;
			egg.Dirt = 50;
			var soap = CurrentPlace.transform.FindChild("Soap").GetComponent<tk2dUIDragItem>();
			// Soap on the egg with no shower plays the bubbles but leaves dirt unchanged.
			soap.SimulateDrag(egg.transform.position);
			Engine.Run(0.5f);
			Assert.True(Particles("Purple").isPlaying);
			Assert.InRange(egg.Dirt, 50f, 50.1f);

			// Half a second of shower with the soap takes dirt into 30–45. The second tap turns
			// the shower off, after which dirt barely changes and the flood shrinks to 0.
			Tap("Shower", 0.5f);
			float dirt = egg.Dirt;
			Assert.InRange(dirt, 30f, 45f);
			Tap("Shower", 1f);
			Assert.False(CurrentPlace.transform.FindChild("Water").gameObject.activeSelf);
			Assert.False(Particles("Blue").isPlaying || SoundManager.GetInstance().GetSound("Water").isPlaying);
			Assert.InRange(egg.Dirt, dirt - 0.5f, dirt + 0.1f);
			Engine.Run(1.1f);
			Assert.Equal(0f, CurrentPlace.transform.FindChild("Flood").localScale.x, 2);

			// Released, the soap slides back to (1.5, -1, 0) within a second.
			soap.SimulateRelease();
			Engine.Run(1f);
			Assert.True(Vector3.Distance(new Vector3(1.5f, -1, 0), soap.transform.localPosition) < 0.01f);
			// Away from the egg with the shower off, the soap bubbles only pause.
			Assert.True(Particles("Purple").isPaused);
			Assert.False(SoundManager.GetInstance().GetSound("Soap").isPlaying);
		}

		private static ParticleSystem Particles(string name)
		{
			// The ParticleSystem on the named child of the current place.
			return CurrentPlace.transform.FindChild(name).GetComponent<ParticleSystem>();
		}
	}
}
