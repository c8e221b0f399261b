/*
 * A clickable rat whose visibility is its animation: showing plays the clip at the minigame's
 * speed, and the rat counts as visible while the clip runs. `_loseScore` is set on each show and
 * cleared on the first hit, so each appearance either scores once or costs a life once.
 */
using GaldaLin;
using UnityEngine;
using System.Collections;
using Game.Code.Core.Content.Characters;
using SoundEffects;

namespace Game.Code.Core.Content.Places.Games.Rats
{
	public class Rat : MonoBehaviour
	{
		public bool IsVisible
		{
			get
			{
				return animation.isPlaying;
			}
			set
			{
				if (value)
				{
					Show ();
				}
				else
				{
					// Hiding does not stop the clip; it triples the speed so the rat finishes its
					// exit quickly.
					animation [animation.clip.name].speed = minigame.speed * 3;
				}
			}
		}

		private void Show ()
		{
			animation.Play ();
			AbleChildren (false);
			animation [animation.clip.name].speed = minigame.speed;
			_loseScore = true;
		}


		public RatMinigame minigame;

		private bool _loseScore = true;

		public void ClickedOn ()
		{
			IsVisible = false;
			if (_loseScore)
			{
				AbleChildren (true);
				// This runs after the hide above, so the speed it saves and later restores is the
				// tripled one.
				StartCoroutine (PauseAnimation (0.5f));
				minigame.score++;
				if (SOUND_SWITCH)
				{
					SoundManager.GetInstance ().Play ("RatSlapA");
				}
				else
				{
					SoundManager.GetInstance ().Play ("RatSlapB");
				}
				SOUND_SWITCH = !SOUND_SWITCH;
				_loseScore = false;
			}
		}


		/// <summary>
		/// Static, so the two slap sounds alternate across all rats rather than per rat.
		/// </summary>
		private static bool SOUND_SWITCH = false;

		private void FinishRatAnimation ()
		{
			if (_loseScore)
			{
				minigame.lives--;
				SoundManager.GetInstance ().Play ("RatGone");
			}
			AbleChildren (false);
		}

		private void AbleChildren (bool enable)
		{
			for (int i = 0;i < transform.childCount; i++)
			{
				transform.GetChild (i).gameObject.SetActive (enable);
			}
		}

		private IEnumerator PauseAnimation (float time)
		{
			float oldSpeed = animation [animation.clip.name].speed;
			animation [animation.clip.name].speed = 0.2f;
			yield return new WaitForSeconds (time);
			animation [animation.clip.name].speed = oldSpeed;
		}
	}
}
