using System.Collections.Generic;
using UnityEngine;

namespace SoundEffects
{
	/// <summary>
	/// Keeps the sound settings (volume per tag, sound and music switches) in PlayerPrefs. No audio is produced.
	/// </summary>
	public class SoundManager : MonoSingletonPersistent<SoundManager>
	{
		private readonly Dictionary<string, Sound> _sounds = new Dictionary<string, Sound>();

		public bool soundEnabled
		{
			get { return PlayerPrefs.GetInt("Sound-Enabled", 1) == 1; }
			set { PlayerPrefs.SetInt("Sound-Enabled", value ? 1 : 0); }
		}

		public bool musicEnabled
		{
			get { return PlayerPrefs.GetInt("Music-Enabled", 1) == 1; }
			set { PlayerPrefs.SetInt("Music-Enabled", value ? 1 : 0); }
		}

		/// <summary>A one-shot effect; there is no audio output to play it on.</summary>
		public void Play(string soundName)
		{
		}

		/// <summary>The lasting handle of a looped sound, the same one for every call with that name.</summary>
		public Sound GetSound(string soundName)
		{
			Sound sound;
			if (!_sounds.TryGetValue(soundName, out sound))
			{
				sound = new Sound();
				_sounds.Add(soundName, sound);
			}
			return sound;
		}

		/// <summary>Volume 0..1; 1 until set.</summary>
		public float GetVolume(Sound.Tag tag)
		{
			return PlayerPrefs.GetFloat("Sound-Volume-" + tag, 1f);
		}

		public void SetVolume(Sound.Tag tag, float volume)
		{
			PlayerPrefs.SetFloat("Sound-Volume-" + tag, volume);
		}
	}
}
