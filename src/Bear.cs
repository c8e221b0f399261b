/*
 * Plays the BearClick effect through the shared sound manager singleton.
 */
using UnityEngine;

public class Bear : MonoBehaviour {
	
	void PlaySound()
	{
		SoundEffects.SoundManager.GetInstance().Play("BearClick");
	}
}
