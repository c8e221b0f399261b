/*
 * Find-the-sad-egg game: each round lays out a grid of cards, marks some eggs sad, and the player
 * taps them before a countdown runs out. Finding every sad egg grows either the grid or the sad
 * count, and the round reloads after two seconds. Wrong taps cost five seconds. `paused` stops the
 * clock while a round is rebuilt, and `_started` makes the game end only once.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.Code.Core.AppData;
using Game.Code.Core.Content.Characters;
using Game.Code.Core.Content.Characters.Ext;
using Game.Code.Core.UI.UIScripts;
using GaldaLin;
using GaldaLin.Analytics;
using GaldaLin.Analytics.Implementation;

namespace Game.Code.Core.Content.Places.Games.SadEgg
{
	public class SadEggMinigame : Minigame
	{

		public SadEggCard _cardPrefab;
		public tk2dTextMesh _timeLabel;

		private bool _started;

		private List<SadEggCard> _cards;

		public int score
		{
			get
			{
				return addon.Score;
			}
			set
			{
				addon.Score = value;
			}
		}
		
		private int sadEggsFound;
		private int width = 2;
		private int height = 1;
		private float _timeLeft = 10;

		public float timeLeft
		{
			get
			{
				return _timeLeft;
			}
			set
			{
				_timeLeft = value;
				// Rewrites the label only when the whole-second value changes, and never shows a
				// negative number.
				if ((int)_timeLeft >= 0 && _timeLabel.text != "" + (int)_timeLeft)
				{
					_timeLabel.text = "" + (int)_timeLeft;
				}

				if (_started && _timeLeft <= 0)
				{
					int score = this.score;
					bool newHighScore = false;
					if (score > HighScore)
					{
						HighScore = score;
						newHighScore = true;
					}
					AnalyticsEvent evt = new AnalyticsEvent("Games:FindSad:Score", score);
					AGAnalytics.Asset.PushEvent(evt);

					Dialogue.NotifyPlayerWonMinigame(score, score, score, HighScore, newHighScore, true);
                    // Clearing `_started` stops the countdown in Update, so the result is reported
                    // only once.
                    _started = false;
				}
			}
		}

		private int sadEggs = 1;

		protected override void Awake ()
		{
			base.Awake ();

			addon.HasScore = true;
			addon.HasTime = false;
			addon.HasLives = false;
			addon.OnStart += StartMinigame;
		}


		[UsedImplicitly]
		private void Update ()
		{
			if (_started && !paused)
			{
				timeLeft -= Timer.unscaledDeltaTime;
			}
		}


		/// <summary>
		/// Starts true so no time passes until the first round's cards exist.
		/// </summary>
		bool paused = true;

		private IEnumerator ReloadMinigame (float time)
		{
			paused = true;
			yield return new WaitForSeconds (time);
			timeLeft = 20;

			if (_cards != null)
			{
				foreach (SadEggCard card in _cards)
				{
					Destroy (card.gameObject);
				}
			}

			_cards = new List<SadEggCard> ();

			for (int xx = 0;xx < width;xx++)
			{
				for (int yy = 0;yy < height;yy++)
				{
					SadEggCard newCard = ((GameObject)Instantiate (_cardPrefab.gameObject)).GetComponent<SadEggCard> ();
					newCard.transform.parent = _cardPrefab.transform.parent;
					// Centers the cards by subtracting half the grid size and tightens the spacing
					// as the grid grows: for 2×1 the divisor is 2.675, giving x of about -0.37 and
					// 0.
					newCard.transform.localPosition = new Vector3 (xx - width / 2f, yy - height / 2f, 0) / (2.3f + (width + height) / 8f);
					newCard.transform.localScale = Vector3.one / (1 + (width + height) / 16f);
					newCard.minigame = this;
					newCard.gameObject.SetActive (true);
					_cards.Add (newCard);
				}
			}
			_cardPrefab.transform.parent.GetComponent<GaldaLin.Game.Code.Scripts.SlicedSpriteFitBounds> ().resizeRequested = true;
			for (int i = 0; i < sadEggs; i++)
			{
				bool found = false;
				// Retries random cards until it finds an unmarked one, so sadEggs must not exceed
				// the card count.
				while (!found)
				{
						
					int randomIndex = UnityEngine.Random.Range (0, _cards.Count);
					if (!_cards [randomIndex].isSad)
					{
						_cards [randomIndex].isSad = true;
						found = true;
					}
				}
			}
			paused = false;
		}

		public void ClickOnCard (SadEggCard card)
		{
			if (card.isSad)
			{
				SoundEffects.SoundManager.GetInstance ().Play ("FindSadScore");

				score++;
				sadEggsFound++;
				card.isSad = false;
				card.particleSystem.Play ();

				if (sadEggsFound == sadEggs)
				{
					// Example: on 2×1 with one sad egg, 1 > 0, so the grid becomes 2×2 and the
					// count restarts at 1. On 2×2 the count climbs to 3, then the width grows to
					// give 3×2.
					if (sadEggs == 3 || sadEggs > width * height - 2)
					{
						if (width > height || width == 5)
						{
							if (height == 7)
							{
							}
							else
							{
								height++;
							}
						}
						else
						{
							width++;
						}

						sadEggs = 0;
					}
					sadEggs++;

					// Once the grid reaches its 5×7 maximum, every round has three sad eggs.
					if (width == 5 && height == 7)
						sadEggs = 3;

					StartCoroutine (ReloadMinigame (2));

					sadEggsFound = 0;
				}
			}
			else
			{
				// Taps made during a rebuild cost no time.
				if (!paused)
					timeLeft -= 5;
			}
		}

		public void StartMinigame ()
		{
			_started = true;
			StartCoroutine (ReloadMinigame (0));

			timeLeft = 20.99F;
			addon.Started ();
		}
	}
}
