using UnityEngine;

/// <summary>
/// Scene singleton: Instance returns the stored slot, else finds the active object; it never creates one.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(T)) as T;
			}
			return _instance;
		}
	}

	/// <summary>Tests the stored slot only; never finds.</summary>
	public static bool IsNull
	{
		get { return _instance == null; }
	}

	public static T GetInstance()
	{
		return Instance;
	}
}
