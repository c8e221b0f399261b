// Stand-in for the 2D Toolkit text mesh and font assets: the text and its settings are held, nothing
// is drawn; the renderer's bounds are sized from the text so that callers can measure it.
using System;
using UnityEngine;

public class tk2dFontData : MonoBehaviour
{
}

public class tk2dFont : MonoBehaviour
{
	public tk2dFontData data;
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	/// <summary>
	/// World size of one character at scale 1: the longest line is this wide per character, each
	/// line this high.
	/// </summary>
	private const float CharWidth = 0.05f;
	private const float LineHeight = 0.1f;

	[SerializeField]
	private string _text = string.Empty;
	[SerializeField]
	private Color _color = Color.white;
	[SerializeField]
	private tk2dFontData _font;
	[SerializeField]
	private TextAnchor _anchor;
	[SerializeField]
	private Vector3 _scale = Vector3.one;
	[SerializeField]
	private int _maxChars = 16;
	[SerializeField]
	private int _wordWrapWidth;

	public event Action OnTextUpdate;

	/// <summary>
	/// A changed text resizes the renderer bounds and raises OnTextUpdate.
	/// </summary>
	public string text
	{
		get { return _text; }
		set
		{
			if (_text == value)
				return;
			_text = value;
			UpdateBounds();
			if (OnTextUpdate != null)
				OnTextUpdate();
		}
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public tk2dFontData font
	{
		get { return _font; }
		set { _font = value; }
	}

	public TextAnchor anchor
	{
		get { return _anchor; }
		set { _anchor = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	public int maxChars
	{
		get { return _maxChars; }
		set { _maxChars = value; }
	}

	public int wordWrapWidth
	{
		get { return _wordWrapWidth; }
		set { _wordWrapWidth = value; }
	}

	public void ForceBuild()
	{
		UpdateBounds();
	}

	public void Commit()
	{
		UpdateBounds();
	}

	/// <summary>
	/// The bounds are in world space, so they follow the object's position and scale each frame.
	/// </summary>
	private void LateUpdate()
	{
		UpdateBounds();
	}

	private void UpdateBounds()
	{
		string[] lines = (_text ?? string.Empty).Split('\n');
		int longest = 0;
		foreach (string line in lines)
			longest = Math.Max(longest, line.Length);
		Vector3 world = transform.lossyScale;
		renderer.bounds = new Bounds(transform.position, new Vector3(longest * CharWidth * _scale.x * world.x, lines.Length * LineHeight * _scale.y * world.y, 0));
	}
}
