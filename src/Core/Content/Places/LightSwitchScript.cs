/*
 * Toggles the current place's light and swaps the darkness and light sprites, playing the same
 * sound in both directions.
 */
using SoundEffects;
using UnityEngine;
using Game.Code.Core.AppData;

namespace Game.Code.Core.Content.Places
{
	public class LightSwitchScript : MonoBehaviour
	{
		public GameObject darknessSprite;
		public GameObject lightSprite;
		/// <summary>
		/// The state is stored on the current place in ContentHandler, not on this component, so it
		/// follows whichever place is current.
		/// </summary>
		private bool lightOn { get { return MonoSingletonPersistent<ContentHandler>.Instance.CurrentPlace.lightOn; } set { MonoSingletonPersistent<ContentHandler>.Instance.CurrentPlace.lightOn = value; } }
		public bool wakeUpOnly = false;
		// Use this for initialization
		[UsedImplicitly]
		void Start ()
		{
			
		}

		public void TurnOnOff ()
		{
			if (ApplicationData.IsTutorial)
			{
				// Tutorial step 4 advances even when wakeUpOnly then blocks the toggle.
				if (MonoSingletonPersistent<Tutorial>.Instance.CurrentState == 4)
				{
					MonoSingletonPersistent<Tutorial>.Instance.CurrentState = 5;
				}
			}
			// With wakeUpOnly set, the switch can turn the light on but never off.
			if (lightOn && wakeUpOnly)
			{
				return;
			}
			lightOn = !lightOn;
			if (lightOn)
			{
				darknessSprite.SetActive (false);
				lightSprite.SetActive (true);
				SoundManager.GetInstance ().Play ("LampTurnOnOff");
			}
			else
			{
				darknessSprite.SetActive (true);
				lightSprite.SetActive (false);
				SoundManager.GetInstance ().Play ("LampTurnOnOff");
			}
		}
	}
}
