using System;
using System.Collections;
using Independent;

public enum EaseType
{
	InOut
}

/// <summary>
/// Runs tweens on this persistent object, so they outlive whoever started them.
/// </summary>
public class Ease : MonoSingletonPersistent<Ease>
{
	/// <summary>
	/// Calls onUpdate each frame with a value eased from 'from' to 'to', ending with exactly 'to', then onFinish.
	/// With autoStart false the tween waits for its Start().
	/// </summary>
	public CoroutineInstance Vector3(UnityEngine.Vector3 from, UnityEngine.Vector3 to, float duration, EaseType type, Action<UnityEngine.Vector3> onUpdate, Action onFinish = null, bool autoStart = true)
	{
		var tween = new CoroutineInstance(Tween(from, to, duration, onUpdate, onFinish));
		if (autoStart)
		{
			tween.Start();
		}
		return tween;
	}

	private static IEnumerator Tween(UnityEngine.Vector3 from, UnityEngine.Vector3 to, float duration, Action<UnityEngine.Vector3> onUpdate, Action onFinish)
	{
		for (float time = 0; time < duration; time += Timer.unscaledDeltaTime)
		{
			float t = time / duration;
			onUpdate(UnityEngine.Vector3.Lerp(from, to, t * t * (3 - 2 * t)));
			yield return null;
		}
		onUpdate(to);
		if (onFinish != null)
		{
			onFinish();
		}
	}
}
