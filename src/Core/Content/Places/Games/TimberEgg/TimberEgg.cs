/*
 * Timber chopping game: the tree is a stack of layers under treePosition, and the player swings
 * left or right to chop the bottom layer. Each chop adds a point and a little time. A new layer is
 * then added on top and the tree eases down by one layer height. The game ends when time runs low
 * or the bottom layer has a branch on the egg's side.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.Code.Core.UI.UIScripts;
using GaldaLin;
using GaldaLin.Analytics;
using GaldaLin.Analytics.Implementation;

namespace Game.Code.Core.Content.Places.Games.TimberEgg
{
	public class TimberEgg : Minigame
	{

		public tk2dUIItem LeftItem;
		public tk2dUIItem RightItem;
		public Transform treePosition;
		public PositionForMyEgg Egg;
		public tk2dSprite Axe;
		public tk2dSlicedSprite TimeLeftBar;

		public TimberLayer PrefabLayer;

		private bool isPlaying { get; set; }
		private bool isLeft = true;
		private float TimeLeft { get; set; }
		private Independent.CoroutineInstance cur;
		private Vector3 targetTreePos;

		private int lastSide;
		protected override void Awake ()
		{
			base.Awake ();
			PrefabLayer.gameObject.SetActive (false);
			addon.HasScore = true;
			addon.OnStart += () =>
				{
					isPlaying = true;
					// TimeLeft starts at zero, so this gives the opening ten seconds.
					TimeLeft += 10f;
				};
			LeftItem.OnDown += SwingLeft;
			RightItem.OnDown += SwingRight;

			targetTreePos = treePosition.position;
			// The six starting layers are built with val 0, which never adds side branches.
			for (int z = 0; z < 6; z++)
			{
				AddLayer (0);
			}
			defaultDim = TimeLeftBar.dimensions;
		}



		private void AddLayer (int val)
		{
			TimberLayer layer = ((GameObject)Instantiate (PrefabLayer.gameObject)).GetComponent<TimberLayer> ();
			layer.transform.parent = treePosition;
			// Layers are stacked 0.475 apart, and the tree is lowered by the same step on each
			// add, so the lowest surviving layer lands where the chopped one was. tree.Count never
			// shrinks, because destroyed layers stay in the list.
			layer.transform.localPosition = new Vector3 (0, 3 + 0.475f * tree.Count, -2);
			layer.name = "l " + tree.Count;
			layer.gameObject.SetActive (true);
			layer.Reset ();
			if (Random.Range (0, 100) > 50)
			{
				layer.MiddleBranch.gameObject.SetActive (true);
			}
			// With val 1, a side branch is tried when a 0–99 roll beats 30 minus the score: 69
			// times in 100 at score 0, and every time from score 31. A side opposite the previous
			// branch gets no branch at all. The else below belongs to this inner condition.
			if (val == 1)	if (Random.Range (0, 100) > 30 - addon.Score)
			{
				if (Random.Range (0, 100) > 50)
				{
					if (lastSide == 0 || lastSide == -1)
					{
						layer.leftBranch.gameObject.SetActive (true);
						lastSide = -1;
					}
					else
					{
						lastSide = 0;
					}
				}
				else
				{
					if (lastSide == 0 || lastSide == 1)
					{
						layer.rightBranch.gameObject.SetActive (true);
						lastSide = 1;
					}
					else
					{
						lastSide = 0;
					}
				}
			}
			else
			{
				lastSide = 0;
			}
			tree.Add (layer);

			// Stopping the running ease lets the new one start from the current position toward
			// the accumulated target.
			if (cur != null)
			{
				cur.Stop ();
			}
			targetTreePos += new Vector3 (0, -0.475f, 0);
			cur = MonoSingletonPersistent<Ease>.Instance.Vector3 (treePosition.position, targetTreePos, 0.1f, EaseType.InOut, vector3 =>
				{
					treePosition.position = vector3;
				}, () =>
				{
					treePosition.position = targetTreePos;
				});
			cur.Start ();
		}

		private List<TimberLayer> tree = new List<TimberLayer> ();
		private void FixedUpdate ()
		{
			if (isPlaying)
			{
				TimeLeft -= Time.deltaTime;
				TimeLeftBar.dimensions = new Vector2 (
					defaultDim.x * TimeLeft / 10f,
					defaultDim.y);
				// The game ends with half a second still left, so an untouched start lasts about
				// 9.5 seconds.
				if (TimeLeft <= 0.5f)
				{
					End ();
					return;
				}
				// Only the first non-null layer is tested; chopped layers stay in the list as
				// destroyed objects, which Unity treats as equal to null.
				foreach (TimberLayer layer in tree)
				{
					if (layer != null)
					{
						if (isLeft)
						{
							if (layer.leftBranch.gameObject.activeSelf)
							{
								End ();
							}
						}
						else
						{
							if (layer.rightBranch.gameObject.activeSelf)
							{
								End ();
							}
						}
						break;
					}
				}
			}
		}

		private Vector2 defaultDim;
		private void SwingRight ()
		{
			// The axe shows axe1 only between swings, so input is ignored until ResetMyAxe
			// restores it.
			if (Axe.CurrentSprite.name != "axe1" || !isPlaying)
			{
				return;
			}
			isLeft = false;
			Axe.transform.localScale = new Vector3 (2, 2, 2);
			Egg.transform.parent = RightItem.transform;
			Swing ();
		}

		private void SwingLeft ()
		{
			if (Axe.CurrentSprite.name != "axe1" || !isPlaying)
			{
				return;
			}
			isLeft = true;
			Axe.transform.localScale = new Vector3 (-2, 2, 2);
			Egg.transform.parent = LeftItem.transform;
			Swing ();
		}

		private void Swing ()
		{
			Egg.transform.localScale = Vector3.one / 2;
			Egg.transform.localPosition = Vector3.zero;
			Axe.SetSprite ("axe2");
			addon.Score++;
			TimeLeft += 0.175f;
			// Each chop adds 0.175 seconds, capped at the bar's full ten.
			TimeLeft = Mathf.Clamp (TimeLeft, 0, 10);
			StartCoroutine (ResetMyAxe (0.075f));
			SoundEffects.SoundManager.GetInstance ().Play ("TimberHatch");
		}


		private void End ()
		{
			isPlaying = false;
			int score = addon.Score;
			// Integer division: a score of 50 gives 7 coins and 6 experience.
			int coins = score / 7;
			int experience = score / 8;
			bool newHighScore = false;

			if (score > HighScore)
			{
				HighScore = score;
				newHighScore = true;
			}
			AnalyticsEvent evt = new AnalyticsEvent("Games:TimberEgg:Score", score);
			AGAnalytics.Asset.PushEvent(evt);
			Dialogue.NotifyPlayerWonMinigame (experience, coins, score, HighScore, newHighScore, true);
		}

		private IEnumerator ResetMyAxe (float delay)
		{
			GameObject todestroy = null;
			foreach (var item in tree)
			{
				if(item != null)
				{
					todestroy = item.gameObject;
					break;
				}
			}
		
			if(todestroy != null)
			{
				todestroy.transform.parent = null;
				MonoSingletonPersistent<Ease>.Instance.Vector3 (todestroy.transform.position, todestroy.transform.position + (isLeft ? Vector3.right: Vector3.right* -1), 0.1f, EaseType.InOut, vector3 =>
				{
                    // The layer may already be destroyed, because the 0.1-second ease outlasts the
                    // 0.075-second wait before Destroy.
                    if (todestroy == null) return;
					todestroy.transform.position = vector3;
				}, () =>
				{
                    if (todestroy == null) return;
					todestroy.transform.position = targetTreePos;
				}).Start ();
			}

			yield return new WaitForSeconds (delay);
			Axe.SetSprite ("axe1");

			AddLayer (1);

			Destroy (todestroy);
		}
	}
}
