// Stand-in for the Unity engine: camera, screen, renderers, materials, meshes, particles (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width
		{
			// The size is fixed at 1080 by 1920 here, unlike Unity, which reports the actual
			// screen or window resolution.
			get { return 1080; }
		}

		public static int height
		{
			get { return 1920; }
		}
	}

	/// <summary>Orthographic, looking along +z without rotation; the view is 2 * orthographicSize high.</summary>
	public sealed class Camera : Behaviour
	{
		private float _orthographicSize = 1;

		/// <summary>The first enabled camera on an active object.</summary>
		public static Camera main
		{
			get
			{
				// No tag is checked, unlike Unity, whose main camera is the first enabled one
				// tagged MainCamera.
				foreach (var go in Engine.Objects)
				{
					foreach (var c in go._components)
					{
						var camera = c as Camera;
						if (camera != null && go._live && camera._enabled)
						{
							return camera;
						}
					}
				}
				return null;
			}
		}

		public float orthographicSize
		{
			get { return _orthographicSize; }
			set { _orthographicSize = value; }
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = _orthographicSize, halfWidth = _orthographicSize * Screen.width / Screen.height;
			Vector3 p = transform.position;
			return new Vector3(p.x + (position.x * 2 - 1) * halfWidth, p.y + (position.y * 2 - 1) * halfHeight, p.z + position.z);
		}
	}

	public static class Gizmos
	{
		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}

	public sealed class Shader : Object
	{
	}

	public class Material : Object
	{
		internal Renderer _owner;
		private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

		public Material(Shader shader)
		{
		}

		internal Material(Material source)
		{
			name = source.name + " (Instance)";
			mainTexture = source.mainTexture;
			_properties = new Dictionary<string, object>(source._properties);
		}

		public Texture mainTexture { get; set; }

		public void SetFloat(string propertyName, float value)
		{
			_properties[propertyName] = value;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			_properties[propertyName] = texture;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			_properties[propertyName + "_ST.offset"] = offset;
		}

		public void SetTextureScale(string propertyName, Vector2 scale)
		{
			_properties[propertyName + "_ST.scale"] = scale;
		}
	}

	/// <summary>Starts with one blank material. material/materials hand out copies owned by this renderer.</summary>
	public class Renderer : Component
	{
		private bool _enabled = true;
		private Bounds _bounds;
		private Material[] _materials = { new Material((Shader)null) };

		public bool enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		/// <summary>Settable by the stand-ins that size themselves (text meshes).</summary>
		public Bounds bounds
		{
			get { return _bounds; }
			set { _bounds = value; }
		}

		public Material sharedMaterial
		{
			get { return _materials[0]; }
		}

		public Material material
		{
			get { return materials[0]; }
			set { _materials[0] = value; }
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < _materials.Length; i++)
				{
					if (_materials[i] != null && !ReferenceEquals(_materials[i]._owner, this))
					{
						_materials[i] = new Material(_materials[i]);
						_materials[i]._owner = this;
					}
				}
				return _materials;
			}
		}
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class SpriteRenderer : Renderer
	{
		private Color _color = Color.white;

		public Color color
		{
			get { return _color; }
			set { _color = value; }
		}
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; }

		public Vector2[] uv { get; set; }

		public Vector2[] uv1 { get; set; }

		public int[] triangles { get; set; }
	}

	public sealed class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	/// <summary>Only the play state.</summary>
	public sealed class ParticleSystem : Component
	{
		private bool _isPlaying;
		private bool _isPaused;

		public bool isPlaying
		{
			get { return _isPlaying; }
		}

		public bool isPaused
		{
			get { return _isPaused; }
		}

		public void Play()
		{
			_isPlaying = true;
			_isPaused = false;
		}

		public void Pause()
		{
			_isPlaying = false;
			_isPaused = true;
		}

		public void Stop()
		{
			_isPlaying = false;
			_isPaused = false;
		}
	}
}
