using UnityEngine;

namespace SoundEffects
{
	/// <summary>
	/// A looped sound kept by the SoundManager, on an AudioSource of its own.
	/// </summary>
	public class Sound
	{
		public enum Tag
		{
			Effect = 0,
			Music = 1
		}

		private readonly AudioSource _source;

		public Sound(AudioSource source)
		{
			_source = source;
		}

		/// <summary>
		/// Set every physics step by its users, so it starts only when not playing yet, at the Effect volume, and
		/// only while sound is enabled; otherwise a playing loop stops.
		/// </summary>
		public bool isPlaying
		{
			get { return _source.isPlaying; }
			set
			{
				var manager = SoundManager.GetInstance();
				if (value && manager.soundEnabled)
				{
					if (!_source.isPlaying)
					{
						_source.volume = manager.GetVolume(Tag.Effect);
						_source.Play();
					}
				}
				else if (_source.isPlaying)
				{
					_source.Stop();
				}
			}
		}
	}
}
