// Stand-in for the Unity engine: Application, Debug, Input, Time, Resources and small enums.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		private static string _persistentDataPath = Path.Combine(Path.GetTempPath(), "game-data");

		/// <summary>Host side: every address OpenURL was asked to open, in order.</summary>
		public static readonly List<string> OpenedUrls = new List<string>();

		internal static void Reset(string dataPath)
		{
			_persistentDataPath = dataPath;
			OpenedUrls.Clear();
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		/// <summary>Set by Engine.Reset.</summary>
		public static string persistentDataPath
		{
			get { return _persistentDataPath; }
		}

		public static void OpenURL(string url)
		{
			OpenedUrls.Add(url);
			Debug.Log("OpenURL: " + url);
		}

		/// <summary>Same as Engine.Quit: OnApplicationQuit to everything, then PlayerPrefs.Save().</summary>
		public static void Quit()
		{
			Engine.Quit();
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}
	}

	public enum KeyCode
	{
		Escape = 0
	}

	/// <summary>The host sets the pointer and presses keys; a pressed key is down during the next frame only.</summary>
	public static class Input
	{
		private static Vector3 _mousePosition;
		private static bool _held;
		private static readonly List<KeyCode> _pressed = new List<KeyCode>();
		private static readonly List<KeyCode> _down = new List<KeyCode>();

		public static Vector3 mousePosition
		{
			get { return _mousePosition; }
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && _held;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return _down.Contains(key);
		}

		/// <summary>Host side: screen position in pixels and whether the (first) button is held.</summary>
		public static void SetMouse(Vector3 screenPosition, bool held)
		{
			_mousePosition = screenPosition;
			_held = held;
		}

		/// <summary>Host side: GetKeyDown(key) is true during the next frame.</summary>
		public static void PressKey(KeyCode key)
		{
			_pressed.Add(key);
		}

		internal static void BeginFrame()
		{
			_down.AddRange(_pressed);
			_pressed.Clear();
		}

		internal static void EndFrame()
		{
			_down.Clear();
		}

		internal static void Clear()
		{
			_mousePosition = Vector3.zero;
			_held = false;
			_pressed.Clear();
			_down.Clear();
		}
	}

	/// <summary>Game time: 0.02 s per frame, one fixed step per frame; the real-time clock follows game time.</summary>
	public static class Time
	{
		public static float deltaTime
		{
			get { return Engine.Step; }
		}

		public static float fixedDeltaTime
		{
			get { return Engine.Step; }
		}

		public static float time
		{
			get { return (float)Engine.Now; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)Engine.Now; }
		}

		public static int frameCount
		{
			get { return Engine.FrameCount; }
		}
	}

	public static class Resources
	{
		private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
		private static GameObject _assetRoot;

		/// <summary>
		/// Host side: registers an asset under its path. A root GameObject moves under an inactive holder, out
		/// of the scene (no messages, not found), as a prefab; build its components after adding it, so none of
		/// them wakes up.
		/// </summary>
		public static void Add(string path, Object asset)
		{
			_assets[path] = asset;
			var go = asset as GameObject;
			if (go != null && ReferenceEquals(go.transform.parent, null))
			{
				if (_assetRoot == null)
				{
					_assetRoot = new GameObject("Assets");
					_assetRoot.SetActive(false);
				}
				go.transform.parent = _assetRoot.transform;
			}
		}

		internal static void Clear()
		{
			foreach (var asset in _assets.Values)
			{
				asset._destroyed = true;
			}
			_assets.Clear();
			_assetRoot = null;
		}

		public static Object Load(string path)
		{
			Object asset;
			return _assets.TryGetValue(path, out asset) ? asset : null;
		}

		/// <summary>For a component type, the component on the registered GameObject.</summary>
		public static T Load<T>(string path) where T : Object
		{
			Object asset = Load(path);
			var go = asset as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(typeof(T)))
			{
				return go.GetComponent(typeof(T)) as T;
			}
			return asset as T;
		}

		public static void UnloadUnusedAssets()
		{
		}
	}

	public enum TextAnchor
	{
		MiddleCenter = 0,
		MiddleRight = 1
	}
}

namespace UnityEngine.UI
{
	/// <summary>Placeholder: the game imports this namespace but uses nothing from it.</summary>
	internal static class Placeholder
	{
	}
}
