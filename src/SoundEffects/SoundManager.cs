using System.Collections.Generic;
using UnityEngine;

namespace SoundEffects
{
	/// <summary>
	/// The scene object with the game's clips: plays the effects, keeps the looped sounds and the background music,
	/// and keeps the sound settings (volume per tag, sound and music switches) in PlayerPrefs.
	/// </summary>
	public class SoundManager : MonoSingletonPersistent<SoundManager>
	{
		[SerializeField]
		private List<AudioClip> _clips = new List<AudioClip>();
		[SerializeField]
		private AudioClip _music;

		private readonly Dictionary<string, Sound> _sounds = new Dictionary<string, Sound>();
		private AudioSource _effects;
		private AudioSource _musicSource;

		public bool soundEnabled
		{
			get { return PlayerPrefs.GetInt("Sound-Enabled", 1) == 1; }
			set { PlayerPrefs.SetInt("Sound-Enabled", value ? 1 : 0); }
		}

		public bool musicEnabled
		{
			get { return PlayerPrefs.GetInt("Music-Enabled", 1) == 1; }
			set
			{
				PlayerPrefs.SetInt("Music-Enabled", value ? 1 : 0);
				UpdateMusic();
			}
		}

		protected override void Awake()
		{
			base.Awake();
			_effects = gameObject.AddComponent<AudioSource>();
			_musicSource = gameObject.AddComponent<AudioSource>();
			_musicSource.clip = _music;
			_musicSource.loop = true;
		}

		void Start()
		{
			UpdateMusic();
		}

		/// <summary>A one-shot effect at the Effect volume; nothing while sound is off.</summary>
		public void Play(string soundName)
		{
			if (!soundEnabled)
			{
				return;
			}
			var clip = GetClip(soundName);
			if (clip != null)
			{
				_effects.PlayOneShot(clip, GetVolume(Sound.Tag.Effect));
			}
		}

		/// <summary>The lasting handle of a looped sound, the same one for every call with that name.</summary>
		public Sound GetSound(string soundName)
		{
			Sound sound;
			if (!_sounds.TryGetValue(soundName, out sound))
			{
				var source = gameObject.AddComponent<AudioSource>();
				source.clip = GetClip(soundName);
				source.loop = true;
				sound = new Sound(source);
				_sounds.Add(soundName, sound);
			}
			return sound;
		}

		/// <summary>Volume 0..1; 1 until set.</summary>
		public float GetVolume(Sound.Tag tag)
		{
			return PlayerPrefs.GetFloat("Sound-Volume-" + tag, 1f);
		}

		/// <summary>The music takes its volume at once; effects take theirs when they next play.</summary>
		public void SetVolume(Sound.Tag tag, float volume)
		{
			PlayerPrefs.SetFloat("Sound-Volume-" + tag, volume);
			if (tag == Sound.Tag.Music)
			{
				_musicSource.volume = volume;
			}
		}

		private AudioClip GetClip(string soundName)
		{
			var clip = _clips.Find(c => c.name == soundName);
			if (clip == null)
			{
				Debug.LogWarning("No sound named " + soundName);
			}
			return clip;
		}

		private void UpdateMusic()
		{
			if (!musicEnabled)
			{
				_musicSource.Stop();
			}
			else if (!_musicSource.isPlaying)
			{
				_musicSource.volume = GetVolume(Sound.Tag.Music);
				_musicSource.Play();
			}
		}
	}
}
