/*
 * Persistent singleton tracking tutorial progress as a main step plus restaurant, playground and
 * hospital steps. Every assignment saves the step to PlayerPrefs, and Awake reloads all four. On
 * each fixed update while enabled, it advances the main step when the sub-steps reach set values
 * and hides the listed objects. It then reassigns CurrentState so the setter refreshes which
 * TutorialBubble instances are visible. Reaching Finished clears ApplicationData.IsTutorial.
 */
using System;
using System.Collections.Generic;
using Game.Code.Core.AppData.Data;
using Game.Code.Core.UI.UIScripts.Tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Code.Core.AppData
{
	public class Tutorial : MonoSingletonPersistent<Tutorial>
	{
		public System.Enum someEnum;
		[NonSerialized] private int _restaurantState = 0;
		[NonSerialized] private int _playgroundState = 0;
		[NonSerialized] private int _hospitalState = 0;
		public List<GameObject> objectsDisabledInTutorial;
		/// <summary>
		/// The -1 is overwritten in Awake by GetInt, which gives 0 when nothing is stored.
		/// </summary>
		private int _currentState = -1;

		#region MonoBehaviours

		[UsedImplicitly]
		private new void Awake ()
		{
			base.Awake ();
			// The component stays active only if the tutorial flag is set at startup.
			enabled = ApplicationData.IsTutorial;

			_currentState = PlayerPrefs.GetInt ("Tut-_currentState");
			_restaurantState = PlayerPrefs.GetInt ("Tut-_restaurantState");
			_playgroundState = PlayerPrefs.GetInt ("Tut-_playgroundState");
			_hospitalState = PlayerPrefs.GetInt ("Tut-_hospitalState");

		}

		public void FixedUpdate ()
		{
			if (!enabled) {
				return;
			}

			// Moves step 6 to 7 only. Once at 7 the test fails, so the step advances a single
			// time.
			if (_currentState == 6 && _playgroundState == 3 && _restaurantState == 4 && _hospitalState == 4) {
				CurrentState++;
			}
			if (ApplicationData.IsTutorial) {
				foreach (GameObject obj in objectsDisabledInTutorial) {
					// This runs only while IsTutorial is true, so the objects are always
					// deactivated.
					obj.SetActive (!ApplicationData.IsTutorial);
				}
			}

			// Self-assignment runs the setter every fixed step: it re-saves, rechecks Finished and
			// re-syncs bubble visibility.
			CurrentState = CurrentState;
		}

		#endregion

		public int CurrentState
		{
			get { return _currentState; }
			set
			{
				_currentState = value;
				PlayerPrefs.SetInt ("Tut-_currentState", value);

				if (_currentState == TutorialPhase.Finished) {
					ApplicationData.IsTutorial = false;
				}

				// Area flags are tested in the order hospital, restaurant, playground, so a bubble
				// with several flags follows the first match. Null entries are skipped.
				foreach (var bubble in TutorialBubble.Bubbles)
				{
					if (bubble != null)
					{
						if (bubble.HospitalOnly)
						{
							bubble.gameObject.SetActive(bubble.State == _hospitalState);
						}
						else if (bubble.RestaurantOnly)
						{
							bubble.gameObject.SetActive(bubble.State == _restaurantState);
						}
						else if (bubble.PlaygroundOnly)
						{
							bubble.gameObject.SetActive(bubble.State == _playgroundState);
						}
						else
						{
							bubble.gameObject.SetActive(bubble.State == _currentState);
						}
					}
				}
			}
		}

		public bool InProgress {
			// True only when playground is exactly 2, restaurant and hospital are 4, and the main
			// step is at most 11.
			get { return _playgroundState == 2 && _restaurantState == 4 && _hospitalState == 4 && CurrentState <= TutorialPhase.Finished;  }
		}

		public int RestaurantState {
			get { return _restaurantState; }
			set
			{
				// Sub-step setters do not refresh bubbles. The visible change waits for the next
				// CurrentState assignment.
				_restaurantState = value; 
				PlayerPrefs.SetInt ("Tut-_restaurantState", value);	
			}
		}

		public int HospitalState {
			get { return _hospitalState; }
			set
			{
				_hospitalState = value; 
				PlayerPrefs.SetInt ("Tut-_hospitalState", value);
			}
		}

		public int PlaygroundState
		{
			get { return _playgroundState; }
			set { 
				_playgroundState = value; 
				PlayerPrefs.SetInt ("Tut-_playgroundState", value);
			}
		}

		public static class TutorialPhase { public const int Start = 0; public const int Finished = 11; }
	}
}
