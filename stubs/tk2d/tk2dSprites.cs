// Stand-in for the 2D Toolkit sprite classes: plain data holders (colour, scale, sprite id and its
// collection, sliced dimensions and borders, clip rectangle). Nothing is drawn.
using UnityEngine;

/// <summary>
/// The object carries a MeshRenderer, as a drawn sprite would.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField]
	private Color _color = Color.white;
	[SerializeField]
	private Vector3 _scale = Vector3.one;
	[SerializeField]
	private int _spriteId;
	[SerializeField]
	private tk2dSpriteCollectionData _collection;

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	public int spriteId
	{
		get { return _spriteId; }
		set { _spriteId = value; }
	}

	/// <summary>
	/// The setter is for the host, which builds what a prefab would hold.
	/// </summary>
	public tk2dSpriteCollectionData Collection
	{
		get { return _collection; }
		set { _collection = value; }
	}

	public tk2dSpriteDefinition CurrentSprite
	{
		get { return _collection.spriteDefinitions[_spriteId]; }
	}

	public void SetSprite(int newSpriteId)
	{
		_spriteId = newSpriteId;
	}

	public void SetSprite(string spriteName)
	{
		_spriteId = GetSpriteIdByName(spriteName);
	}

	/// <summary>
	/// An unknown name gives 0, the collection's first sprite.
	/// </summary>
	public int GetSpriteIdByName(string name)
	{
		for (int i = 0; i < _collection.spriteDefinitions.Length; i++)
		{
			if (_collection.spriteDefinitions[i].name == name)
				return i;
		}
		return 0;
	}

	public virtual void ForceBuild()
	{
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField]
	private Vector2 _dimensions;

	public float borderLeft;
	public float borderRight;
	public float borderTop;
	public float borderBottom;

	public Vector2 dimensions
	{
		get { return _dimensions; }
		set { _dimensions = value; }
	}
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	public Vector2 _clipBottomLeft = new Vector2(0, 0);
	public Vector2 _clipTopRight = new Vector2(1, 1);

	public Vector2 clipBottomLeft
	{
		get { return _clipBottomLeft; }
	}

	/// <summary>
	/// The rectangle from the bottom-left to the top-right clip corner.
	/// </summary>
	public Rect ClipRect
	{
		get { return new Rect(_clipBottomLeft.x, _clipBottomLeft.y, _clipTopRight.x - _clipBottomLeft.x, _clipTopRight.y - _clipBottomLeft.y); }
		set
		{
			_clipBottomLeft = new Vector2(value.x, value.y);
			_clipTopRight = new Vector2(value.x + value.width, value.y + value.height);
		}
	}
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	public int Count
	{
		get { return spriteDefinitions.Length; }
	}
}

public class tk2dSpriteDefinition
{
	public string name;
}
