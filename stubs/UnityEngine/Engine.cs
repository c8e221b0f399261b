// Stand-in for the Unity engine: the host side (Engine.Reset/Frame/Run/Pause/Quit) and the player loop behind it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Drives the stand-in engine. State is global: Reset drops every object, asset, coroutine, saved-preference
	/// cache and input. Each Frame is 0.02 s of game time: Start, FixedUpdate, rigidbody step, Update, coroutines,
	/// animations, LateUpdate, OnPostRender on camera objects, end-of-frame coroutines, then pending Destroys.
	/// </summary>
	public static class Engine
	{
		internal const float Step = 0.02f;
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		internal static int FrameCount;
		internal static double Now;
		internal static bool InFrame;
		private static readonly List<Object> _destroyQueue = new List<Object>();
		private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> _methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

		public static void Reset(string dataPath)
		{
			foreach (var go in Objects)
			{
				go._destroyed = true;
				foreach (var c in go._components)
				{
					c._destroyed = true;
				}
			}
			Objects.Clear();
			Coroutines.Clear();
			_destroyQueue.Clear();
			Resources.Clear();
			PlayerPrefs.Clear();
			Input.Clear();
			Application.Reset(dataPath);
			AudioSource.Played.Clear();
			WebCamTexture.devices = new WebCamDevice[0];
			FrameCount = 0;
			Now = 0;
		}

		public static void Frame()
		{
			FrameCount++;
			Now = FrameCount * (double)Step;
			InFrame = true;
			Input.BeginFrame();
			var behaviours = new List<MonoBehaviour>();
			var others = new List<Component>();
			foreach (var go in Objects.ToArray())
			{
				if (go._live)
				{
					foreach (var c in go._components)
					{
						if (c is MonoBehaviour)
						{
							behaviours.Add((MonoBehaviour)c);
						}
						else if (c is Rigidbody || c is Animation || c is Camera)
						{
							others.Add(c);
						}
					}
				}
			}
			foreach (var b in behaviours)
			{
				if (Runs(b) && !b._started)
				{
					b._started = true;
					Send(b, "Start", null, false);
				}
			}
			// Each frame is exactly one fixed step, so FixedUpdate and Update always run once each
			// per frame. In Unity, FixedUpdate may run zero or several times between two Updates.
			Call(behaviours, "FixedUpdate");
			foreach (var c in others)
			{
				if (c is Rigidbody && c.gameObject._live)
				{
					((Rigidbody)c).Step(Step);
				}
			}
			Call(behaviours, "Update");
			Resume(false);
			foreach (var c in others)
			{
				if (c is Animation && Runs((Behaviour)c))
				{
					((Animation)c).Advance(Step);
				}
			}
			Call(behaviours, "LateUpdate");
			foreach (var c in others)
			{
				if (c is Camera && Runs((Behaviour)c))
				{
					foreach (var onCamera in c.gameObject._components.ToArray())
					{
						Send(onCamera, "OnPostRender", null, false);
					}
				}
			}
			Resume(true);
			// Destroy takes effect only here, after OnPostRender and end-of-frame coroutines.
			// Unity finishes it before rendering, so those two steps still see objects destroyed
			// during Update here but not in Unity.
			while (_destroyQueue.Count > 0)
			{
				var queued = _destroyQueue.ToArray();
				_destroyQueue.Clear();
				foreach (var o in queued)
				{
					DestroyNow(o);
				}
			}
			Input.EndFrame();
			InFrame = false;
		}

		/// <summary>Frames until that much game time has passed.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / Step - 1e-4);
			for (int i = 0; i < frames; i++)
			{
				Frame();
			}
		}

		/// <summary>OnApplicationPause(paused) to every component on an active object.</summary>
		public static void Pause(bool paused)
		{
			Broadcast("OnApplicationPause", paused, true);
		}

		/// <summary>OnApplicationQuit to every component on an active object, then PlayerPrefs.Save().</summary>
		public static void Quit()
		{
			// Only OnApplicationQuit is sent and objects stay alive. Unity also sends OnDisable
			// and OnDestroy to the scene's scripts when the application quits.
			Broadcast("OnApplicationQuit", null, false);
			PlayerPrefs.Save();
		}

		private static void Broadcast(string methodName, object value, bool hasValue)
		{
			foreach (var go in Objects.ToArray())
			{
				if (go._live)
				{
					foreach (var c in go._components.ToArray())
					{
						Send(c, methodName, value, hasValue);
					}
				}
			}
		}

		private static bool Runs(Behaviour b)
		{
			return b._enabled && b.gameObject._live && !b._destroyed;
		}

		private static void Call(List<MonoBehaviour> behaviours, string methodName)
		{
			foreach (var b in behaviours)
			{
				if (b._started && Runs(b))
				{
					Send(b, methodName, null, false);
				}
			}
		}

		private static void Resume(bool endOfFrame)
		{
			foreach (var coroutine in Coroutines.ToArray())
			{
				if (Coroutines.Contains(coroutine) && coroutine.Ready(endOfFrame))
				{
					coroutine.Step();
				}
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			Coroutines.RemoveAll(c => ReferenceEquals(c._owner, owner));
		}

		/// <summary>
		/// Calls the method of that name declared nearest to the component's own class (private ones too) on a
		/// MonoBehaviour; an IEnumerator result runs as a coroutine. Exceptions are logged.
		/// </summary>
		internal static void Send(Component c, string methodName, object value, bool hasValue)
		{
			var behaviour = c as MonoBehaviour;
			if (behaviour == null)
			{
				return;
			}
			MethodInfo method = FindMethod(c.GetType(), methodName);
			if (method == null)
			{
				return;
			}
			try
			{
				var routine = method.Invoke(c, method.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator;
				if (routine != null)
				{
					behaviour.StartCoroutine(routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		private static MethodInfo FindMethod(Type type, string methodName)
		{
			Dictionary<string, MethodInfo> byName;
			if (!_methods.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo>();
				_methods[type] = byName;
			}
			MethodInfo found;
			if (!byName.TryGetValue(methodName, out found))
			{
				for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == methodName && m.GetParameters().Length <= 1)
						{
							found = m;
							break;
						}
					}
				}
				byName[methodName] = found;
			}
			return found;
		}

		internal static Type FindComponentType(string className)
		{
			Type found;
			if (!_types.TryGetValue(className, out found))
			{
				foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try
					{
						types = assembly.GetTypes();
					}
					catch (ReflectionTypeLoadException e)
					{
						types = e.Types;
					}
					foreach (var t in types)
					{
						if (found == null && t != null && t.Name == className && typeof(Component).IsAssignableFrom(t))
						{
							found = t;
						}
					}
				}
				_types[className] = found;
			}
			return found;
		}

		/// <summary>Brings the object and its children up to date after activeSelf or the parent changed.</summary>
		internal static void Refresh(GameObject go)
		{
			Transform parent = go.transform.parent;
			Apply(go, ReferenceEquals(parent, null) || parent.gameObject._live);
		}

		private static void Apply(GameObject go, bool parentLive)
		{
			bool live = parentLive && go._activeSelf && !go._destroyed;
			if (live == go._live)
			{
				return;
			}
			go._live = live;
			foreach (var c in go._components.ToArray())
			{
				c.Sync();
			}
			foreach (var child in go.transform._children.ToArray())
			{
				Apply(child.gameObject, go._live);
			}
		}

		internal static void QueueDestroy(Object obj)
		{
			if (!_destroyQueue.Contains(obj))
			{
				_destroyQueue.Add(obj);
			}
		}

		private static void DestroyNow(Object o)
		{
			if (o._destroyed)
			{
				return;
			}
			var go = o as GameObject;
			var component = o as Component;
			if (go != null)
			{
				// Scripts go first, so their OnDisable/OnDestroy still find the object's other components.
				foreach (var c in go._components.ToArray())
				{
					if (c is MonoBehaviour)
					{
						DestroyNow(c);
					}
				}
				foreach (var c in go._components.ToArray())
				{
					if (!(c is Transform))
					{
						DestroyNow(c);
					}
				}
				foreach (var child in go.transform._children.ToArray())
				{
					DestroyNow(child.gameObject);
				}
				go.transform.SetParent(null);
				go.transform._destroyed = true;
				go._destroyed = true;
				go._live = false;
				Objects.Remove(go);
			}
			else if (component is Transform)
			{
				Debug.LogError("Destroying the Transform component is not allowed.");
			}
			else if (component != null)
			{
				var behaviour = component as MonoBehaviour;
				if (behaviour != null)
				{
					behaviour.Die();
				}
				component.gameObject._components.Remove(component);
				component._destroyed = true;
			}
			else
			{
				o._destroyed = true;
			}
		}

		/// <summary>Copies the hierarchy (not yet active), then its serialized fields, then activates the copy.</summary>
		internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original, null, map);
			copy.name = original.name + "(Clone)";
			copy.transform._localPosition = position;
			copy.transform._localRotation = rotation;
			foreach (var pair in map)
			{
				var behaviour = pair.Key as Behaviour;
				if (behaviour != null)
				{
					((Behaviour)pair.Value)._enabled = behaviour._enabled;
				}
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			Refresh(copy);
			return copy;
		}

		private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name, false);
			go._activeSelf = source._activeSelf;
			go.layer = source.layer;
			Transform t = go.transform, from = source.transform;
			t._localPosition = from._localPosition;
			t._localRotation = from._localRotation;
			t._localScale = from._localScale;
			t.SetParent(parent);
			map[source] = go;
			map[from] = t;
			foreach (var c in source._components)
			{
				if (!(c is Transform))
				{
					var copy = (Component)Activator.CreateInstance(c.GetType(), true);
					go.Attach(copy);
					map[c] = copy;
				}
			}
			foreach (var child in from._children)
			{
				CopyTree(child.gameObject, t, map);
			}
			return go;
		}

		/// <summary>
		/// Serialized fields as the engine sees them: public or [SerializeField], not [NonSerialized], no delegates;
		/// the engine's own components copy all their fields.
		/// </summary>
		private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Namespace == "UnityEngine";
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = engine || (f.IsPublic && !f.IsInitOnly) || f.IsDefined(typeof(SerializeField), false);
					if (serialized && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
					{
						f.SetValue(to, CopyValue(f.GetValue(from), map));
					}
				}
			}
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null)
			{
				return null;
			}
			var o = value as Object;
			if (o != null)
			{
				Object copy;
				return map.TryGetValue(o, out copy) ? copy : o;
			}
			Type t = value.GetType();
			var array = value as Array;
			if (array != null)
			{
				var result = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					result.SetValue(CopyValue(array.GetValue(i), map), i);
				}
				return result;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (var item in (IList)value)
				{
					list.Add(CopyValue(item, map));
				}
				return list;
			}
			// Only [Serializable] classes from the assembly that holds Object get their own copy.
			// Unity gives a clone its own copy of any [Serializable] class field.
			if (t.IsClass && t.Assembly == typeof(Object).Assembly && t.IsDefined(typeof(SerializableAttribute), false))
			{
				object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true)
					: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(value, copy, map);
				return copy;
			}
			// Any other value, for example a Dictionary or a class without [Serializable] in a
			// public field, is shared by reference between original and clone. Unity does not
			// serialize such fields, so its clone keeps what its constructor set.
			return value;
		}
	}
}
