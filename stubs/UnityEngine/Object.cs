// Stand-in for the Unity engine: the base object (destroyed objects equal null), Destroy, Instantiate, finding, attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool _destroyed;
		private string _name;

		public string name
		{
			get
			{
				var component = this as Component;
				return component != null ? component.gameObject.name : _name;
			}
			set
			{
				var component = this as Component;
				if (component != null)
				{
					component.gameObject.name = value;
				}
				else
				{
					_name = value;
				}
			}
		}

		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o._destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		/// <summary>Takes effect at the end of the frame; until then the object keeps working.</summary>
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj))
			{
				Engine.QueueDestroy(obj);
			}
		}

		/// <summary>
		/// Copies a GameObject with its children and components, as a root object named "(Clone)". Serialized
		/// fields are copied; references into the copied hierarchy point to the copies.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			var go = (GameObject)original;
			return Engine.Clone(go, go.transform.position, go.transform.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Clone((GameObject)original, position, rotation);
		}

		/// <summary>The first live component of that type on an active object, or null.</summary>
		public static Object FindObjectOfType(Type type)
		{
			var all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var go in Engine.Objects)
			{
				if (go._live)
				{
					foreach (var c in go._components)
					{
						if (type.IsInstanceOfType(c))
						{
							found.Add(c);
						}
					}
				}
			}
			return found.ToArray();
		}

		public static void DontDestroyOnLoad(Object target)
		{
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;

		public WaitForSeconds(float seconds)
		{
			_seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type _type;

		public RequireComponent(Type requiredComponent)
		{
			_type = requiredComponent;
		}
	}

	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max)
		{
		}
	}
}
