/*
 * Steps the tutorial through its states and checks what moves each counter: the main CurrentState
 * and the separate hospital, restaurant and playground counters. RegisterBubbleAndPlaces must
 * follow Launch in each test to provide the bubble prefab, places and shop prefabs. Bubble then
 * edits that prefab's state and flags and creates a copy from it. Counters not under test are set
 * directly, and Engine.Frame lets components react to them.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Code.Core.AppData;
using Game.Code.Core.Content;
using Game.Code.Core.Content.Places.Home;
using Game.Code.Core.UI.UIScripts.Dialogues;
using Game.Code.Core.UI.UIScripts.Tutorial;
using UnityEngine;
using Xunit;
using static Example.OpeningScene;
using static Game.Tests.NavigationPrefabs;

namespace Game.Tests
{
	/// <summary>The tutorial's steps, its bubbles and what it shows or hides.</summary>
	public class TutorialTests : GameTest
	{
		private static Tutorial Tut
		{
			get { return Tutorial.Instance; }
		}

		/// <summary>A new player's game with the bubble prefab and the places to move to.</summary>
		private static void RegisterBubbleAndPlaces()
		{
			// The bubble keeps its text, sliced sprite and whistle in private fields, which Set
			// fills by name.
			var bubble = Prefab("UI/Tutorial/Bubble");
			bubble.AddComponent<tk2dUIItem>();
			var text = Label(bubble, "Text");
			var sprite = Node("Sprite", bubble).AddComponent<tk2dSlicedSprite>();
			var whistle = Node("Whistle", bubble).AddComponent<tk2dSprite>();
			var component = bubble.AddComponent<TutorialBubble>();
			Set(component, "_textMesh", text);
			Set(component, "_slicedSprite", sprite);
			Set(component, "_whistle", whistle);
			PlainPlaces();
			ShopAndAlbumPrefabs.Register();
		}

		/// <summary>A bubble of that state; flag "hospital", "restaurant" or "playground" ties it to that counter.</summary>
		private static TutorialBubble Bubble(int state, string flag = null)
		{
			// The loaded prefab itself is changed before each copy, so a bubble takes whatever the
			// last call left on it; all three flags are rewritten every time.
			var prefab = ((GameObject)Resources.Load("UI/Tutorial/Bubble")).GetComponent<TutorialBubble>();
			Set(prefab, "_state", state);
			prefab.HospitalOnly = flag == "hospital";
			prefab.RestaurantOnly = flag == "restaurant";
			prefab.PlaygroundOnly = flag == "playground";
			return Prefabs.Load<TutorialBubble>("UI/Tutorial/Bubble", null);
		}

		[Fact]
		public void ANewPlayerWalksFromChoosingTheCreatureToItsHatch()
		{
			Launch();
			RegisterBubbleAndPlaces();
			var map = MapCard();
			Node("ShopTips", null).AddComponent<TutorialBubbleEggShop>();
			var calendar = Node("Calendar", null).AddComponent<Calendar>();
			calendar.interf = Node("Panel", null);
			var arrow = Node("Arrow", null).AddComponent<TutActivateAnim>();
			arrow.Requirements = new List<Requirement>();
			Tap("Play");
			// The egg-shop tip is the state-1 bubble.
			Set(((GameObject)Resources.Load("UI/Tutorial/Bubble")).GetComponent<TutorialBubble>(), "_state", 1);

			// Finishing creature selection moves the tutorial to state 1 and shows the egg-shop
			// bubble in the place.
			Tap(SelectCreatureDialogue.Instance.DoneButton.gameObject);
			Assert.Equal(1, Tut.CurrentState);
			Assert.True(CurrentPlace.transform.FindChild("Bubble(Clone)").gameObject.activeSelf);
			Tap("EyeEditorTab");
			Assert.Equal(2, Tut.CurrentState);
			Tap("BuyButton");
			Assert.Equal(3, Tut.CurrentState);
			Tap(Bubble(3).gameObject);
			Assert.Equal(4, Tut.CurrentState);
			// Two seconds of run time let the move to Home complete before the LightSwitch tap.
			map.ClickOnHome();
			Engine.Run(2f);
			Tap("LightSwitch");
			Assert.Equal(5, Tut.CurrentState);
			// A leftward drag of the map card is what moves state 5 on to 6.
			map.GetComponent<tk2dUIDragItem>().SimulateDrag(new Vector3(-0.1f, 0, 0));
			Assert.Equal(6, Tut.CurrentState);
			// A hospital bubble advances only HospitalState, leaving CurrentState at 6.
			Tap(Bubble(0, "hospital").gameObject);
			Assert.Equal(1, Tut.HospitalState);
			// Counters at 4, 4 and 3 let one frame move state 6 to 7; a playground counter of 2 is
			// not enough, as the step-writer test shows.
			Tut.HospitalState = 4;
			Tut.RestaurantState = 4;
			Tut.PlaygroundState = 3;
			Engine.Frame();
			Assert.Equal(7, Tut.CurrentState);
			calendar.OpenCalendar();
			Assert.Equal(8, Tut.CurrentState);
			Tap(Bubble(8).gameObject);
			Assert.Equal(9, Tut.CurrentState);
			// With TimeBoost at 86400 × 3 = 259200, one second of run time is enough for the egg
			// to reach state 10.
			TimeManagment.TimeBoost = 86400 * 3;
			Engine.Run(1f);
			Assert.Equal(10, Tut.CurrentState);
			// Tapping the hatch dialogue's sprite ends the tutorial at state 11, stores
			// TutorialDone as 1 and removes the arrow.
			Tap(Player.CurrentEgg.transform.FindChild("EggHasHatchedDialogue(Clone)").FindChild("Sprite0").gameObject);

			Assert.Equal(11, Tut.CurrentState);
			Assert.False(ApplicationData.IsTutorial);
			Assert.Equal(1, PlayerPrefs.GetInt("TutorialDone"));
			// == null sees the destroyed component through Unity's overloaded operator.
			Assert.True(arrow == null);
		}

		[Fact]
		public void BubblesPopInShowOnlyAtTheirCounterAndATapAdvancesThatCounter()
		{
			Launch();
			RegisterBubbleAndPlaces();
			var main0 = Bubble(0);
			var main1 = Bubble(1);
			var hospital0 = Bubble(0, "hospital");
			var playground1 = Bubble(1, "playground");
			// Bubbles begin at zero scale and reach full size within 0.6 seconds.
			Assert.Equal(Vector3.zero, main0.transform.localScale);
			Engine.Run(0.6f);
			Assert.Equal(Vector3.one, main0.transform.localScale);
			// A bubble shows only when its counter matches its state: with every counter at 0, the
			// state-0 main and hospital bubbles show and the state-1 ones stay hidden.
			Assert.True(main0.gameObject.activeSelf && hospital0.gameObject.activeSelf);
			Assert.False(main1.gameObject.activeSelf || playground1.gameObject.activeSelf);

			Tap(hospital0.gameObject);
			// The tuple shows the hospital tap moved HospitalState to 1 and left CurrentState at
			// 0.
			Assert.Equal((1, 0), (Tut.HospitalState, Tut.CurrentState));
			Assert.False(hospital0.gameObject.activeSelf);
			Tap(main0.gameObject);
			Assert.Equal(1, Tut.CurrentState);
			// CurrentState reaching 1 shows the state-1 main bubble that was hidden.
			Assert.True(main1.gameObject.activeSelf);

			// After a frame the state-4 hospital bubble is gone while the state-4 restaurant
			// bubble, with RestaurantState at 1, remains.
			Tut.RestaurantState = 1;
			var late = Bubble(4, "hospital");
			var kept = Bubble(4, "restaurant");
			Engine.Frame();
			Assert.True(late == null);
			Assert.True(kept != null);
		}

		[Fact]
		public void EachStepWriterMovesOnlyFromItsOwnStep()
		{
			Launch();
			RegisterBubbleAndPlaces();
			var map = MapCard();
			var settings = SettingsCard();
			var calendar = Node("Calendar", null).AddComponent<Calendar>();
			calendar.interf = Node("Panel", null);
			calendar.interf.SetActive(false);
			Engine.Frame();
			// State 5 is set directly; the settings card's drag leaves it and only the map card's
			// drag moves it on.
			Tut.CurrentState = 5;
			settings.GetComponent<tk2dUIDragItem>().SimulateDrag(new Vector3(-0.1f, 0, 0));
			Assert.Equal(5, Tut.CurrentState);
			map.GetComponent<tk2dUIDragItem>().SimulateDrag(new Vector3(-0.1f, 0, 0));
			Assert.Equal(6, Tut.CurrentState);

			// At state 6 OpenCalendar leaves the calendar panel hidden.
			calendar.OpenCalendar();
			Assert.False(calendar.interf.activeSelf);
			Tut.HospitalState = 4;
			Tut.RestaurantState = 4;
			// With playground at 2 the frame keeps state 6; raising it to 3 lets the next frame
			// move to 7.
			Tut.PlaygroundState = 2;
			Engine.Frame();
			Assert.Equal(6, Tut.CurrentState);
			Tut.PlaygroundState = 3;
			Engine.Frame();
			Assert.Equal(7, Tut.CurrentState);
		}

		[Fact]
		public void TutorialObjectsFollowTheStepsAndTheEndIsForGood()
		{
			Launch();
			RegisterBubbleAndPlaces();
			var hud = Node("Hud", null);
			Tut.objectsDisabledInTutorial.Add(hud);
			var shown = Node("Shown", null);
			var anim = Node("Arrow", null).AddComponent<TutActivateAnim>();
			anim.animObject = shown;
			// The arrow's object shows only when both requirements hold: CurrentState 7 and
			// PlaygroundState 3.
			anim.Requirements = new List<Requirement> { new Requirement { state = 7 }, new Requirement { state = 3, playground = true } };
			Tut.CurrentState = 7;
			Engine.Frame();
			// Objects in objectsDisabledInTutorial are kept hidden while the tutorial runs.
			Assert.False(hud.activeSelf);
			Assert.False(shown.activeSelf);
			Tut.PlaygroundState = 3;
			Engine.Frame();
			Assert.True(shown.activeSelf);

			// Reaching state 11 destroys the arrow component within a frame.
			Tut.CurrentState = 11;
			Engine.Frame();
			Assert.True(anim == null);
			// After the relaunch the tutorial stays finished: it is disabled, the HUD it hid shows
			// again and a new bubble is removed.
			Relaunch();
			RegisterBubbleAndPlaces();
			hud = Node("Hud", null);
			Tut.objectsDisabledInTutorial.Add(hud);
			var bubble = Bubble(11);
			Engine.Frame();
			Assert.False(ApplicationData.IsTutorial);
			Assert.False(Tut.enabled);
			Assert.True(hud.activeSelf);
			Assert.True(bubble == null);
		}

		[Fact]
		public void OnlyCreatureZeroGreetsAndATapRemovesTheGreeting()
		{
			Launch();
			RegisterBubbleAndPlaces();
			var greetings = new TutorialBubble[2];
			for (int id = 0; id < 2; id++)
			{
				var creature = Node("Creature" + id, null);
				// The greeting depends on the sprite id: only id 0 gets a TutorialBubble child.
				creature.AddComponent<tk2dSprite>().spriteId = id;
				creature.AddComponent<TutorialBubbleCreatureSelect>();
				// The frame runs the new component's Start before its children are searched.
				Engine.Frame();
				greetings[id] = creature.transform.GetComponentsInChildren<TutorialBubble>().FirstOrDefault();
			}
			Assert.NotNull(greetings[0]);
			Assert.Null(greetings[1]);
			Tap(greetings[0].gameObject);
			// A tap destroys the greeting bubble.
			Assert.True(greetings[0] == null);
		}
	}
}
