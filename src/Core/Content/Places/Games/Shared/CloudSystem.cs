/*
 * Keeps up to _maxCloudAmount random cloud sprites drifting right. Start fills the sky, and Update
 * adds replacements near x = -2 and removes clouds once they pass x = 2.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Code.Core.Content.Places.Games.Shared
{
	public class CloudSystem : MonoBehaviour
	{
		[SerializeField] private tk2dSprite _cloudPrefab;

		[SerializeField] private int _maxCloudAmount;

		private List<tk2dSprite>  _clouds = new List<tk2dSprite>();

		private void Start ()
		{
			// A randomness of -2 gives x bounds of 2 and -2 around zero, spreading the first
			// clouds across the whole drift span.
			FixCloudAmout(0, -2);
		}


		private void Update ()
		{
			FixCloudAmout(-2, 0.5f);
			foreach ( tk2dSprite cloud in _clouds)
			{
				cloud.transform.localPosition += new Vector3 (0.25f * Time.deltaTime, 0, 0);
				if (cloud.transform.localPosition.x > 2)
				{
					_clouds.Remove (cloud);
					Destroy (cloud.gameObject);
					// Leaving the loop right after a removal avoids changing the list
					// mid-enumeration, so at most one cloud is removed per frame.
					break;
				}

			}
		}


		private void FixCloudAmout(float xOffset, float randomness)
		{
			for (int i = 0;i < _maxCloudAmount; i++)
			{
				// Checking the count on each pass means only the missing clouds are created.
				if(_clouds.Count < _maxCloudAmount)
				{
					tk2dSprite newCloud = ((GameObject)Instantiate (_cloudPrefab.gameObject)).GetComponent<tk2dSprite> ();

					newCloud.transform.parent = _cloudPrefab.transform.parent;
					
					newCloud.transform.localPosition = new Vector3(xOffset + Random.Range(-randomness, randomness), Random.Range(0f, 2f), -1); 
					
					newCloud.gameObject.SetActive (true);

					newCloud.spriteId = Random.Range (0, newCloud.Collection.Count);

					newCloud.scale = Vector3.one * Random.Range (0.5f, 1.0f);

					newCloud.ForceBuild ();

					_clouds.Add (newCloud);
				}
			}
		}
	}
}
