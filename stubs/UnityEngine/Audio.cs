// Stand-in for the Unity engine: audio clips and sources. There is no audio device; what is played is recorded.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A named placeholder clip without samples (host side: built in code).</summary>
	public sealed class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	/// <summary>A started source plays until it is stopped: the clips have no length.</summary>
	public sealed class AudioSource : Behaviour
	{
		/// <summary>Host side: each clip played or started, with the volume it got, in order. Engine.Reset clears it.</summary>
		public static readonly List<KeyValuePair<string, float>> Played = new List<KeyValuePair<string, float>>();

		private float _volume = 1;
		private bool _playing;

		public AudioClip clip;
		public bool loop;

		public float volume
		{
			get { return _volume; }
			set { _volume = Mathf.Clamp(value, 0, 1); }
		}

		public bool isPlaying
		{
			get { return _playing; }
		}

		/// <summary>Does nothing without a clip.</summary>
		public void Play()
		{
			if (clip != null)
			{
				_playing = true;
				Played.Add(new KeyValuePair<string, float>(clip.name, volume));
			}
		}

		public void Stop()
		{
			_playing = false;
		}

		public void PlayOneShot(AudioClip oneShot, float volumeScale)
		{
			Played.Add(new KeyValuePair<string, float>(oneShot.name, volume * volumeScale));
		}
	}
}
