/*
 * Resets a tree layer to a bare trunk and randomizes the size and tilt of its three branch
 * sprites; the caller decides which branches appear.
 */
using UnityEngine;

namespace Game.Code.Core.Content.Places.Games.TimberEgg
{
	public class TimberLayer : MonoBehaviour
	{
		public tk2dSprite leftBranch;
		public tk2dSprite MiddleBranch;
		public tk2dSprite rightBranch;
		
		public tk2dSprite Phylum;

		public void Reset ()
		{
			leftBranch.gameObject.SetActive (false);
			MiddleBranch.gameObject.SetActive (false);
			rightBranch.gameObject.SetActive (false);
			Phylum.gameObject.SetActive (true);

			MiddleBranch.transform.localScale = Vector3.one * Random.Range (0.6f, 1.3f);
			// Angles are added to the current ones, so repeated resets keep adding tilt. The
			// integer range gives whole degrees from -15 to 14.
			MiddleBranch.transform.eulerAngles += new Vector3 (0, 0, Random.Range (-15, 15));

			float rotation = 15;
			float basesize = 0.75f;
			leftBranch.transform.eulerAngles += new Vector3 (0, 0, Random.Range (-rotation, rotation));
			rightBranch.transform.eulerAngles += new Vector3 (0, 0, Random.Range (-rotation, rotation));

			leftBranch.transform.localScale = Vector3.one * Random.Range (basesize, basesize + basesize / 2f);
			// A negative x scale mirrors the right branch; both side branches scale from 0.75 to
			// 1.125.
			rightBranch.transform.localScale = new Vector3 (-1, 1, 1) * Random.Range (basesize, basesize + basesize / 2f);

		}
	}
}
