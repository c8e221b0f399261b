// Stand-in for the Unity engine: GameObject with components, activation and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		/// <summary>Active in the hierarchy as the components were last told (Awake/OnEnable/OnDisable).</summary>
		internal bool _live;
		private readonly Transform _transform;

		public GameObject(string name)
			: this(name, true)
		{
		}

		internal GameObject(string name, bool live)
		{
			this.name = name;
			_live = live;
			_transform = new Transform();
			Attach(_transform);
			Engine.Objects.Add(this);
		}

		public int layer { get; set; }

		public GameObject gameObject
		{
			get { return this; }
		}

		public Transform transform
		{
			get { return _transform; }
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public void SetActive(bool value)
		{
			_activeSelf = value;
			Engine.Refresh(this);
		}

		internal void Attach(Component c)
		{
			c._gameObject = this;
			_components.Add(c);
		}

		/// <summary>Adds the [RequireComponent] types first; Awake/OnEnable run at once on an active object.</summary>
		internal Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(required._type) == null)
				{
					AddComponent(required._type);
				}
			}
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			c.Sync();
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>The type is looked up by its simple name in the loaded assemblies; null when none.</summary>
		public Component AddComponent(string className)
		{
			Type type = Engine.FindComponentType(className);
			if (type == null)
			{
				Debug.LogError("AddComponent: no component type named " + className);
				return null;
			}
			return AddComponent(type);
		}

		internal Component GetComponent(Type type)
		{
			foreach (var c in _components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, false);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, true);
		}

		private void SendMessage(string methodName, object value, bool hasValue)
		{
			// A message that no component handles is silently dropped here. Unity's default
			// SendMessage option requires a receiver and logs an error in that case.
			foreach (var c in _components.ToArray())
			{
				Engine.Send(c, methodName, value, hasValue);
			}
		}
	}
}
