using UnityEngine;

/// <summary>
/// Singleton that outlives scenes. Instance finds the object, else creates it from the prefab registered as
/// Resources "Singletons/" + type name, else as a bare GameObject with T.
/// </summary>
public abstract class MonoSingletonPersistent<T> : MonoBehaviour where T : MonoBehaviour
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
			if (_instance == null)
			{
				var prefab = Resources.Load("Singletons/" + typeof(T).Name) as GameObject;
				var created = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject(typeof(T).Name);
				_instance = created.GetComponent<T>();
				if (_instance == null)
				{
					_instance = created.AddComponent<T>();
				}
			}
			return _instance;
		}
	}

	/// <summary>Tests the stored slot only; never finds or creates.</summary>
	public static bool IsNull
	{
		get { return _instance == null; }
	}

	public static T GetInstance()
	{
		return Instance;
	}

	public static void MakeSureExists()
	{
		GetInstance();
	}

	/// <summary>Claims the slot when it is empty.</summary>
	protected virtual void Awake()
	{
		if (_instance == null)
		{
			_instance = this as T;
		}
		if (Application.isPlaying)
		{
			DontDestroyOnLoad(gameObject);
		}
	}
}
