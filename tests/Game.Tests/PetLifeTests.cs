/*
 * Carries one pet through save and load, hours of boosted time, touches, the light switch, the
 * tutorial steps and reminder scheduling, checking egg stats, bar labels, PlayerPrefs and
 * scheduled notifications. GoHome builds the returning-player state and returns the stat bars,
 * which tests read by index; the label check shows the third is health and the fourth coins. Time
 * jumps come from TimeManagment.TimeBoost or from rewriting saved times in PlayerPrefs, and
 * Engine.Run then lets the game apply them. The test that changes the shared AGBuildSettings asset
 * puts it back in finally.
 */
using System;
using System.IO;
using System.Linq;
using Game.Code.Core.AppData;
using Game.Code.Core.Content.Characters;
using Game.Code.Core.Content.Characters.Ext;
using Game.Code.Core.Content.Places;
using Game.Code.Core.Content.ShopItems;
using Game.Code.Core.UI.UIScripts;
using Game.Code.Core.UI.UIScripts.Dialogues;
using GaldaLin.Analytics;
using GaldaLin.Notifications;
using Libs;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Saving and loading, needs over time, play, sleep and wake, reminders.</summary>
	public class PetLifeTests : GameTest
	{
		private const float Hour = 3600;

		private static Egg Egg
		{
			get { return Player.CurrentEgg; }
		}

		private static EmotionController Emotion
		{
			get { return Egg.GetComponent<EmotionController>(); }
		}

		private static GameObject Child(string name)
		{
			return CurrentPlace.transform.FindChild(name).gameObject;
		}

		private static int[] Stats()
		{
			// The order is hunger, fun, health, which every Stats assertion follows.
			return new[] { Egg.hunger, Egg.fun, Egg.health };
		}

		/// <summary>
		/// A returning player who chose creature 0 (hatches in 48 h) and skipped the tutorial, at home with
		/// hunger 80, fun 80, health 90, the calendar, the bars and the eye colour.
		/// </summary>
		private UIProperty[] GoHome()
		{
			Launch();
			Tap("Play");
			Tap(SelectCreatureDialogue.Instance.DoneButton.gameObject);
			Relaunch();
			Tap("Play");
			var bars = PetLifePrefabs.Register();
			Tap("Play");
			return bars;
		}

		// ---- saving and loading ----

		[Fact]
		public void APauseSavesCoinsLooksStatsDirtAndBoughtItemsForTheNextStart()
		{
			GoHome();
			var food = Resources.Load<Food>("Content/ShopItems/Food/Food3");
			var medicine = Resources.Load<Medicine>("Content/ShopItems/Medicines/Medicine5");
			Player.BoughtFood.Add(food);
			// The amounts are set on the loaded assets themselves, which the same Resources.Load
			// calls return again after the launch, as Assert.Same shows.
			food.amount = 2;
			Player.BoughtMedicine.Add(medicine);
			medicine.Amount = 4;
			Player.Currency = 1234;
			Egg._skinColor = 1;
			Egg._eyeBallColor = 2;
			Egg._patternColor = 1;
			Egg._patternId = 2;
			Egg._extraId = 1;
			Egg.hunger = 55;
			Egg.fun = 44;
			Egg.health = 66;
			Egg.Dirt = 30;

			// Sent to the background, then ended there (no quit).
			Engine.Pause(true);
			Launch();

			Assert.Equal(1234, Player.Currency);
			Assert.Equal(new[] { 1, 2, 1, 2, 1 }, new[] { Egg._skinColor, Egg._eyeBallColor, Egg._patternColor, Egg._patternId, Egg._extraId });
			Assert.Equal("lines2", Egg.transform.FindChild("Pattern").GetComponent<tk2dSprite>().CurrentSprite.name);
			Assert.Equal(new[] { 55, 44, 66 }, Stats());
			// Dirt is checked within a range, since time keeps adding to it.
			Assert.InRange(Egg.Dirt, 29.9f, 30.1f);
			Assert.Same(Resources.Load<Food>("Content/ShopItems/Food/Food3"), Player.BoughtFood.Single());
			Assert.Equal(2, Player.BoughtFood[0].amount);
			Assert.Same(Resources.Load<Medicine>("Content/ShopItems/Medicines/Medicine5"), Player.BoughtMedicine.Single());
			Assert.Equal(4, Player.BoughtMedicine[0].Amount);
		}

		[Fact]
		public void EveryFifthLaunchAsksForAReviewWithTheLocalizedTextsAndTheLink()
		{
			ReviewRequest.Requests.Clear();
			for (int launch = 1; launch <= 5; launch++)
			{
				if (launch == 1)
				{
					Launch();
				}
				else
				{
					Relaunch();
				}
				Assert.Equal(launch, ApplicationData.ApplicationExecutions);
				// launch / 5 is 0 for launches 1 to 4 and 1 on the fifth.
				Assert.Equal(launch / 5, ReviewRequest.Requests.Count);
			}
			Assert.Equal(new[] { "REVIEW-TITLE", "REVIEW-MESSAGE", "REVIEW-REMIND", "REVIEW-RATE", "REVIEW-DONT-ASK", ReviewLink.GetLink() }, ReviewRequest.Requests[0]);
		}

		[Fact]
		public void ANewBuildRefillsTheNeedsToExactly100OnceAlsoForAnEggThatHasSlept()
		{
			GoHome();
			Egg.timeSlept = 2 * Hour;
			Egg.hunger = 30;
			Egg.fun = 20;
			// A different lastBuildId makes the relaunch act as a new build. The finally restores
			// 1 so the shared asset is left as it was.
			AGBuildSettings.Asset.lastBuildId = 2;
			try
			{
				Relaunch();
				// The needs become exactly 100 even after 2 h of sleep, and the refill adds
				// nothing to the positive score.
				Assert.Equal(new[] { 100, 100, 100 }, Stats());
				Assert.Equal(0, Egg.PositiveScore);

				Egg.hunger = 50;
				// A second relaunch on the same build leaves hunger at 50, so the refill happens
				// once.
				Relaunch();
				Assert.Equal(50, Egg.hunger);
			}
			finally
			{
				AGBuildSettings.Asset.lastBuildId = 1;
			}
		}

		// ---- needs over time ----

		[Fact]
		public void HoursPassingLowerTheNeedsAndTheBarsHatchPanelAndEyeFollow()
		{
			var bars = GoHome();
			Tap("Calendar", 0.1f);
			float dirt = Egg.Dirt;

			// 25 h: hunger 80 - 200, fun 80 - 300; the deficits below -10 move into the negative score,
			// 320 of it, which costs 53 health.
			TimeManagment.TimeBoost = 25.025f * Hour;
			Engine.Frame();
			// Before the 3 s run, the health label does not yet read 37.
			Assert.NotEqual("37", bars[2]._label.text);
			Engine.Run(3);

			// Health 90 - 53 = 37, and hunger and fun stop at -10.
			Assert.Equal(new[] { -10, -10, 37 }, Stats());
			Assert.Equal(-320, Egg.NegativeScore);
			Assert.True(Egg.Dirt > dirt);
			// The labels show hunger and fun as 0, health 37 and coins 2200. The health bar's
			// height is 3.7 to 3.8 and the fun bar is hidden.
			Assert.Equal(new[] { "0", "0", "37", "2200" }, bars.Select(b => b._label.text));
			Assert.InRange(bars[2]._bar.dimensions.y, 3.7f, 3.8f);
			Assert.False(bars[1]._bar.renderer.enabled);
			var hatch = Child("CalendarPanel").GetComponent<HatchPanel>();
			Assert.StartsWith("0d 22h ", hatch.label.text);
			Assert.InRange(hatch.bar.dimensions.x, 103f, 106f);
			Assert.Equal(new Color(1, 0.87f, 0.87f, 1), Egg.transform.FindChild("EyeWhite").GetComponent<tk2dSprite>().color);
		}

		[Fact]
		public void NeedsAbove100DriftBackTo100IntoThePositiveScore()
		{
			GoHome();
			// Writing _hunger and _fun directly puts each at 80 + 30 = 110. Within a second both
			// drift back to 100, and the two excesses of 10 add 20 to the positive score.
			Egg._hunger += 30;
			Egg._fun += 30;
			Engine.Run(1);
			Assert.Equal(new[] { 100, 100 }, new[] { Egg.hunger, Egg.fun });
			Assert.Equal(20, Egg.PositiveScore);
		}

		[Fact]
		public void TimeSpentAtZeroHealthPushesHatchingBack()
		{
			GoHome();
			// A 40 h boost drives health to 0.
			TimeManagment.TimeBoost = 40 * Hour;
			Engine.Run(3);
			Assert.Equal(0, Egg.health);
			float timeToHatch = Egg.timeToHatch;

			Engine.Run(2);

			// While health stays at 0, each second run adds a second to timeToHatch: 2 s gives +
			// 2.
			Assert.Equal(timeToHatch + 2, Egg.timeToHatch, 1);
		}

		// ---- play ----

		[Fact]
		public void ATapPlaysHappyASecondTapJumpsAndHoldingWhileMovingLaughs()
		{
			GoHome();
			var item = Egg.GetComponent<tk2dUIItem>();

			// The first tap plays HappyOnClick with Happy. A second tap 0.2 s later replaces Happy
			// with Jump.
			item.SimulateClick();
			Assert.True(Emotion.Body.IsPlaying("HappyOnClick"));
			Assert.True(Emotion.Body.IsPlaying("Happy"));
			Engine.Run(0.2f);
			item.SimulateClick();
			Assert.True(Emotion.Body.IsPlaying("Jump"));
			Assert.False(Emotion.Body.IsPlaying("Happy"));

			item.SimulateDown();
			// Moving the mouse while the egg is held plays ShortLaugh. SimulateUp ends the hold.
			Input.SetMouse(new Vector3(300, 500, 0), true);
			Engine.Frame();
			Assert.True(Emotion.Body.IsPlaying("ShortLaugh"));
			item.SimulateUp();
		}

		[Fact]
		public void MoodGoesIllBeforeHungryBeforeSadBeforeHappyAndASadPetIgnoresATap()
		{
			GoHome();
			var e = Emotion;
			// health, hunger, fun -> the mouth shown, and whether the body plays Ill
			var cases = new[] { (40, 40, 40, e.MouthSad, true), (90, 40, 40, e.MouthSad, false), (90, 80, 40, e.MouthNeutral, false), (90, 80, 80, e.MouthSmile, false) };
			foreach (var (health, hunger, fun, mouth, ill) in cases)
			{
				Egg.health = health;
				Egg.hunger = hunger;
				Egg.fun = fun;
				// Stopping the body first makes each Ill check reflect only this DoSomething call.
				e.Body.Stop();
				e.DoSomething();
				Assert.True(mouth.gameObject.activeSelf);
				// The cases rank the moods: low health shows sad and plays Ill, low hunger shows
				// sad without Ill, low fun shows neutral, and all high shows a smile.
				Assert.Equal(ill, e.Body.IsPlaying("Ill"));
			}

			Egg.fun = 40;
			// With fun back at 40, a tap plays no HappyOnClick.
			Egg.GetComponent<tk2dUIItem>().SimulateClick();
			Assert.False(e.Body.IsPlaying("HappyOnClick"));
		}

		// ---- sleep and wake ----

		[Fact]
		public void LightOffPutsThePetToSleepLightOnWakesItAndTheCalendarToggles()
		{
			GoHome();

			// The 10 s run after turning the light off shows up as about 10 s of timeSlept. The 10
			// s after turning it back on add nothing.
			Tap("LightSwitch", 10);
			Assert.Equal((false, true, false), (CurrentPlace.lightOn, Child("Dark").activeSelf, Child("light").activeSelf));
			Assert.True(Emotion.Sleeping);
			Assert.InRange(Egg.timeSlept, 9.9f, 10.1f);

			Tap("LightSwitch", 10);
			Assert.Equal((true, false, true), (CurrentPlace.lightOn, Child("Dark").activeSelf, Child("light").activeSelf));
			Assert.False(Emotion.Sleeping);
			Assert.InRange(Egg.timeSlept, 9.9f, 10.1f);

			Tap("Calendar", 0.1f);
			Assert.True(Child("CalendarPanel").activeSelf);
			Tap("Calendar", 0.1f);
			Assert.False(Child("CalendarPanel").activeSelf);
		}

		[Fact]
		public void AWakeUpOnlySwitchOnlyTurnsTheLightOnAndTheTutorialStepsThroughLightAndCalendar()
		{
			GoHome();
			ApplicationData.IsTutorial = true;
			// At tutorial state 4 a calendar tap is ignored, and the light tap moves the tutorial
			// to 5.
			Tutorial.Instance.CurrentState = 4;
			Child("LightSwitch").GetComponent<LightSwitchScript>().wakeUpOnly = true;

			Tap("Calendar", 0.1f);
			Assert.False(Child("CalendarPanel").activeSelf);
			Tap("LightSwitch", 0.1f);
			Assert.True(CurrentPlace.lightOn);
			Assert.Equal(5, Tutorial.Instance.CurrentState);
			// With the light forced off, the wakeUpOnly switch turns it on again.
			CurrentPlace.lightOn = false;
			Tap("LightSwitch", 0.1f);
			Assert.True(CurrentPlace.lightOn);

			Tutorial.Instance.CurrentState = 7;
			// At state 7 the calendar opens and the tutorial moves to 8.
			Tap("Calendar", 0.1f);
			Assert.True(Child("CalendarPanel").activeSelf);
			Assert.Equal(8, Tutorial.Instance.CurrentState);
		}

		[Fact]
		public void TimeAwayAddsDirtAndSleepSpanningTheQuitIsCreditedAtHalfLossOnTheNextStart()
		{
			GoHome();
			Tap("LightSwitch", 0.1f);
			// hashCode prefixes this egg's PlayerPrefs keys, such as WentSleep and wasSleeping
			// below.
			string hash = Egg.hashCode;
			Engine.Quit();
			// As if the sleeping pet had been left 4 h 5 min and the clock had moved 4 h 1 min meanwhile.
			const float away = 4 * Hour + 300;
			// WentSleep and LastTimeSaved are moved back by away, and a boost of 4 h 1 min is
			// stored, so the next Launch sees time spent away.
			PlayerPrefs.SetFloat(hash + "WentSleep", PlayerPrefs.GetFloat(hash + "WentSleep") - away);
			PlayerPrefs.SetString("LastTimeSaved", DateTime.UtcNow.AddSeconds(-away).ToString());
			PlayerPrefs.SetFloat("TIME_BOOST_VALUE", 4 * Hour + 60);
			PlayerPrefs.Save();
			var errors = new StringWriter();
			var stderr = Console.Error;
			// Standard error is captured during Launch so the test can check that no exception was
			// written there.
			Console.SetError(errors);
			try
			{
				Launch();
			}
			finally
			{
				Console.SetError(stderr);
			}

			// Loss 32 hunger and 48 fun; half of the 4 h 5 min asleep comes back: 16 and 24.
			Assert.Equal(new[] { 64, 56 }, new[] { Egg.hunger, Egg.fun });
			// timeSlept matches away to within 70 s.
			Assert.InRange(Egg.timeSlept, away - 70, away + 70);
			// wasSleeping is cleared, so the pet is awake after the launch.
			Assert.Equal(0, PlayerPrefs.GetInt(hash + "wasSleeping"));
			Assert.InRange(Egg.Dirt, 8.4f, 8.6f);
			// The delayed darkening leaves the main menu (no Tank) alone.
			Assert.DoesNotContain("Exception", errors.ToString());
		}

		// ---- reminders ----

		[Fact]
		public void PauseSchedulesTheSevenRemindersFromTheCurrentStatsAndResumeCancelsThem()
		{
			GoHome();
			var scheduled = AGNotifications.Asset.Scheduled;

			Engine.Pause(true);
			// Seven reminders with IDs 0 to 6: three hunger, three fun and one health.
			Assert.Equal(Enumerable.Range(0, 7), scheduled.Select(n => n.ID));
			Assert.Equal(new[] { "HUNGER", "HUNGER", "HUNGER", "FUN", "FUN", "FUN", "HEALTH" }.Select(s => "NOTIFICATION-" + s + "-TITLE"), scheduled.Select(n => n.Title));
			Assert.Equal("NOTIFICATION-HUNGER-HITS-70", scheduled[0].Text);
			// Hunger 80 at 8/h down to 70: 10 / 8 = 1.25 h.
			Assert.InRange((scheduled[0].FireTime - DateTime.UtcNow).TotalHours, 1.24, 1.26);

			Engine.Pause(false);
			// Resuming cancels them all, emptying the same list read before the pause.
			Assert.Empty(scheduled);
		}

		[Fact]
		public void AtQuitASleepingHungryPetGetsOnlyTheRemindersStillAheadAtHalfRate()
		{
			GoHome();
			// The light off puts the pet to sleep, which halves the rate.
			Tap("LightSwitch", 0.1f);
			Egg.hunger = 60;

			Engine.Quit();

			var scheduled = AGNotifications.Asset.Scheduled;
			// Hunger 60 is already below the first reminder's 70, so ID 0 is left out and IDs 1 to
			// 6 remain.
			Assert.Equal(Enumerable.Range(1, 6), scheduled.Select(n => n.ID));
			// Hunger 60 at half of 8/h down to 50: 10 / 4 = 2.5 h.
			Assert.InRange((scheduled[0].FireTime - DateTime.UtcNow).TotalHours, 2.49, 2.51);
			// The app is open again: nothing is left pending.
			Launch();
			Assert.Empty(scheduled);
		}
	}
}
