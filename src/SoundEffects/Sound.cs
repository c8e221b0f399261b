namespace SoundEffects
{
	/// <summary>
	/// A looped sound kept by the SoundManager.
	/// </summary>
	public class Sound
	{
		public enum Tag
		{
			Effect = 0,
			Music = 1
		}

		public bool isPlaying { get; set; }
	}
}
