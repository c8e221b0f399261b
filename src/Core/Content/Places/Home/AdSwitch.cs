/*
 * Shows one randomly chosen ad object and hides the rest; Ads must hold at least one entry, or the
 * indexing fails.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Code.Core.Content.Places.Home
{
	public class AdSwitch : MonoBehaviour
	{
#pragma warning disable 0649

		[SerializeField] 
		private List<GameObject> Ads;

#pragma warning restore 0649

		private void Start ()
		{
			foreach(GameObject item in Ads)
			{
				item.SetActive(false);
			}

			GameObject toActivate = Ads[UnityEngine.Random.Range(0,Ads.Count)];
			toActivate.SetActive(true);
		}
	}
}
