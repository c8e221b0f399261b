// Stand-in for the Unity engine: Component, Behaviour and the Transform hierarchy.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject
		{
			get { return _gameObject; }
		}

		public Transform transform
		{
			get { return _gameObject.transform; }
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public ParticleSystem particleSystem
		{
			get { return GetComponent<ParticleSystem>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		public T GetComponent<T>() where T : Component
		{
			return _gameObject.GetComponent<T>();
		}

		/// <summary>This object's components and those of its active descendants.</summary>
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			var found = new List<T>();
			Collect(transform, found);
			return found.ToArray();
		}

		private static void Collect<T>(Transform t, List<T> found) where T : Component
		{
			foreach (var c in t.gameObject._components)
			{
				if (c is T)
				{
					found.Add((T)c);
				}
			}
			foreach (var child in t._children)
			{
				if (child.gameObject.activeSelf)
				{
					Collect(child, found);
				}
			}
		}

		/// <summary>Delivers Awake/OnEnable/OnDisable as the object's activity requires (MonoBehaviour).</summary>
		internal virtual void Sync()
		{
		}
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				_enabled = value;
				Sync();
			}
		}
	}

	public class Transform : Component
	{
		internal Vector3 _localPosition;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;
		private Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();

		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return _localRotation; }
			set { _localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 position
		{
			get
			{
				// The parent's scale is applied per axis before its rotation. This matches Unity
				// for a single level, but Unity composes full matrices, so a rotated child under a
				// non-uniformly scaled ancestor shears there and not here.
				return ReferenceEquals(_parent, null) ? _localPosition
					: _parent.position + _parent.rotation * Vector3.Scale(_parent.lossyScale, _localPosition);
			}
			set
			{
				if (ReferenceEquals(_parent, null))
				{
					_localPosition = value;
					return;
				}
				Vector3 local = _parent.rotation.Inverse * (value - _parent.position);
				Vector3 s = _parent.lossyScale;
				_localPosition = new Vector3(Divide(local.x, s.x), Divide(local.y, s.y), Divide(local.z, s.z));
			}
		}

		public Quaternion rotation
		{
			get { return ReferenceEquals(_parent, null) ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = ReferenceEquals(_parent, null) ? value : _parent.rotation.Inverse * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>The scales of this and every parent multiplied, rotation left out.</summary>
		public Vector3 lossyScale
		{
			get { return ReferenceEquals(_parent, null) ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}

		private static float Divide(float a, float b)
		{
			return b == 0 ? a : a / b;
		}

		/// <summary>Setting it keeps the world position, rotation and scale, as in the engine.</summary>
		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				SetParent(value);
				position = p;
				rotation = r;
				Vector3 ps = ReferenceEquals(_parent, null) ? Vector3.one : _parent.lossyScale;
				_localScale = new Vector3(Divide(s.x, ps.x), Divide(s.y, ps.y), Divide(s.z, ps.z));
				Engine.Refresh(gameObject);
			}
		}

		internal void SetParent(Transform value)
		{
			if (!ReferenceEquals(_parent, null))
			{
				_parent._children.Remove(this);
			}
			_parent = value;
			if (!ReferenceEquals(value, null))
			{
				value._children.Add(this);
			}
		}

		public int childCount
		{
			get { return _children.Count; }
		}

		public Transform GetChild(int index)
		{
			return _children[index];
		}

		/// <summary>The first direct child with that name, or null.</summary>
		public Transform FindChild(string name)
		{
			// Only an exact direct-child name matches here. A path such as "A/B" is not walked,
			// unlike Unity's Find, which follows such paths down the hierarchy.
			foreach (var child in _children)
			{
				if (child.name == name)
				{
					return child;
				}
			}
			return null;
		}

		public void Rotate(Vector3 eulerAngles)
		{
			_localRotation = _localRotation * Quaternion.Euler(eulerAngles);
		}
	}
}
