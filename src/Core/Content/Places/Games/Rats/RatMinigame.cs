/*
 * Whack-a-rat rules built on the shared minigame addon. Score and lives live in the addon, and the
 * score setter derives rat speed from the score. Reaching zero lives ends the round once and
 * reports the results. Update keeps adding rats, allowing one more rat on screen at a time for
 * every 25 points.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Game.Code.Core.AppData;
using Game.Code.Core.UI.UIScripts;
using GaldaLin;
using GaldaLin.Analytics;
using GaldaLin.Analytics.Implementation;

namespace Game.Code.Core.Content.Places.Games.Rats
{
	public class RatMinigame : Minigame
	{
		public float score
		{
			get
			{
				return addon.Score;
			}
			set
			{
				addon.Score = (int)value;
				if (addon.Score < 0)
				{
					addon.Score = 0;
				}
				// Speed rises by 0.015 per point and is clamped to 0.8–1.0: score 10 gives 0.95,
				// and from score 14 on it stays at 1.0.
				_speed = 0.8f + 0.015f * score;
				_speed = Mathf.Clamp (_speed, 0.8f, 1.0f);
			}
		}

		public int lives
		{
			get
			{
				return addon.Lives;
			}
			set
			{
				addon.Lives = value;
				if (addon.Lives < 0)
				{
					addon.Lives = 0;
				}
				// `_ended` keeps the end-of-round report from firing again if lives is set to zero
				// more than once.
				if (addon.Lives == 0 && !_ended)
				{
					_ended = true;
					bool newHighScore = false;
					if (score > HighScore)
					{
						newHighScore = true;
						HighScore = (int)score;
					}
					AnalyticsEvent evt = new AnalyticsEvent("Games:Rats:Score", score);
					AGAnalytics.Asset.PushEvent(evt);
					// Experience and coins are each half the score, truncated: score 7 gives 3 and
					// 3.
					Dialogue.NotifyPlayerWonMinigame ((int)(addon.Score / 2.0f), (int)(addon.Score * 0.5f), (int)score, HighScore, newHighScore, true);
				}
			}
		}


		public float speed
		{
			get
			{
				return _speed;
			}
		}

		private float _speed = 0.4f;

		private Rat _lastShowedRat;

		private bool _started;
		private bool _ended;

		public tk2dTextMesh _scoreLabel;
		public tk2dTextMesh _livesLabel;

		public List<Rat> rats;

		protected override void Awake ()
		{
			base.Awake ();

			addon.HasScore = true;
			addon.HasLives = true;
			addon.HasTime = false;

			addon.OnStart += ShowRandomRat;
		}


		[UsedImplicitlyAttribute]
		void Start ()
		{
			lives = 3;
			foreach (Rat rat in rats)
			{
				rat.minigame = this;
			}
		}

		[UsedImplicitlyAttribute]

		void Update ()
		{
			if (lives <= 0)
			{
				return;
			}
			if (_started)
			{
				int visibleRats = rats.Count (rat => {
						return rat.IsVisible;
					});
				// Score 0–24 allows one rat at a time, 25–49 allows two, and so on.
				int shouldBeVisible = 0 + (int)(score / 25); 
				if (visibleRats <= shouldBeVisible)
					ShowRandomRat ();
			}
		}

		private void ShowRandomRat ()
		{
			Rat rat = rats [UnityEngine.Random.Range (0, rats.Count)];
			// If the pick repeats the last rat or lands on a visible one, nothing is shown; Update
			// tries again next frame.
			if (_lastShowedRat != rat && !rat.IsVisible)
			{
				_lastShowedRat = rat;
				rat.IsVisible = true;
			}
			_started = true;

			addon.Started ();
			
		}
	}
}
