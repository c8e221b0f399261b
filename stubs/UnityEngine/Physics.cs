// Stand-in for the Unity engine: Rigidbody motion, colliders and the contact the host delivers.
namespace UnityEngine
{
	public enum ForceMode
	{
		Impulse = 0
	}

	/// <summary>
	/// No solver: in each fixed step a non-kinematic body gains gravity (-9.81 y), loses drag and moves by its
	/// velocity. Contacts come from the host as SendMessage("OnCollisionEnter", new Collision(collider)).
	/// </summary>
	public sealed class Rigidbody : Component
	{
		private Vector3 _velocity;
		private float _mass = 1;
		private float _drag;
		private bool _isKinematic;
		private bool _useGravity = true;
		private bool _detectCollisions = true;
		private bool _freezeRotation;

		public Vector3 velocity
		{
			get { return _velocity; }
			set { _velocity = value; }
		}

		public float mass
		{
			get { return _mass; }
			set { _mass = value; }
		}

		public float drag
		{
			get { return _drag; }
			set { _drag = value; }
		}

		public bool isKinematic
		{
			get { return _isKinematic; }
			set { _isKinematic = value; }
		}

		public bool useGravity
		{
			get { return _useGravity; }
			set { _useGravity = value; }
		}

		public bool detectCollisions
		{
			get { return _detectCollisions; }
			set { _detectCollisions = value; }
		}

		public bool freezeRotation
		{
			get { return _freezeRotation; }
			set { _freezeRotation = value; }
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			_velocity = _velocity + force / _mass;
		}

		internal void Step(float dt)
		{
			if (_isKinematic)
			{
				return;
			}
			if (_useGravity)
			{
				_velocity.y -= 9.81f * dt;
			}
			_velocity = _velocity * Mathf.Clamp(1 - _drag * dt, 0, 1);
			transform.position = transform.position + _velocity * dt;
		}
	}

	public class Collider : Component
	{
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}
	}

	public sealed class BoxCollider : Collider
	{
	}

	public sealed class CapsuleCollider : Collider
	{
	}

	public sealed class Collision
	{
		private readonly Collider _collider;

		public Collision(Collider other)
		{
			_collider = other;
		}

		public Collider collider
		{
			get { return _collider; }
		}
	}
}
