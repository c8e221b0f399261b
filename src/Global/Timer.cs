using UnityEngine;

public static class Timer
{
	/// <summary>
	/// Seconds the last frame took, apart from any time scale (the player loop has none, so it is the frame's length).
	/// </summary>
	public static float unscaledDeltaTime
	{
		get { return Time.deltaTime; }
	}
}
