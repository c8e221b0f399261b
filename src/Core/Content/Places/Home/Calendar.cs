/*
 * Toggles the calendar panel with a click sound. During the tutorial, steps before 7 block it, and
 * step 7 advances to step 8 before the panel opens.
 */
using SoundEffects;
using UnityEngine;
using Game.Code.Core.AppData;

namespace Game.Code.Core.Content.Places.Home
{
	public class Calendar : MonoBehaviour
	{
		private bool interfacVisible;
		public GameObject interf;
		public void OpenCalendar ()
		{
			if (ApplicationData.IsTutorial)
			{
				if (MonoSingletonPersistent<Tutorial>.Instance.CurrentState == 7)
				{
					MonoSingletonPersistent<Tutorial>.Instance.CurrentState = 8;
				}
				else
				{
					if (MonoSingletonPersistent<Tutorial>.Instance.CurrentState < 7)
					{
						return;
					}
				}
			}
			interfacVisible = !interfacVisible;
			interf.SetActive (interfacVisible);
			SoundManager.GetInstance ().Play ("ButtonClick");
		}
	}
}
