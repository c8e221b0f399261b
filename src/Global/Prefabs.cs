using UnityEngine;

/// <summary>
/// Prefabs registered under Resources paths. A missing one gives null and a logged error.
/// </summary>
public static class Prefabs
{
	/// <summary>Returns a new copy of the prefab.</summary>
	public static GameObject Load(string path)
	{
		var prefab = LoadAsset(path);
		return prefab != null ? (GameObject)Object.Instantiate(prefab) : null;
	}

	/// <summary>Returns the component of a new copy, put under parent (which may be null).</summary>
	public static T Load<T>(string path, Transform parent) where T : Component
	{
		var copy = Load(path);
		if (copy == null)
		{
			return null;
		}
		copy.transform.parent = parent;
		return copy.GetComponent<T>();
	}

	/// <summary>Returns the component of the prefab itself, not of a copy, so every caller gets the same object.</summary>
	public static T LoadComponentFromPrefab<T>(string path) where T : Component
	{
		var prefab = LoadAsset(path);
		return prefab != null ? prefab.GetComponent<T>() : null;
	}

	/// <summary>An editor tool that saves new prefab assets; at run time there is nothing to do.</summary>
	public static void CreateComponentPrefab<T>(string path) where T : Component
	{
	}

	private static GameObject LoadAsset(string path)
	{
		var prefab = Resources.Load(path) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("Missing prefab: " + path);
		}
		return prefab;
	}
}
