using System;
using UnityEngine;

namespace GaldaLin.Game.Code.Scripts
{
	/// <summary>
	/// When resizeRequested is set, the next Update sizes the sliced sprite on this object to enclose its active
	/// children (each taken as its local scale around its local position) plus a padding, in sprite units.
	/// </summary>
	public class SlicedSpriteFitBounds : MonoBehaviour
	{
		public bool resizeRequested;

		[SerializeField]
		private float _unitsPerLocalUnit = 600;
		[SerializeField]
		private Vector2 _padding;

		private void Update()
		{
			if (!resizeRequested)
			{
				return;
			}
			resizeRequested = false;
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform child = transform.GetChild(i);
				if (!child.gameObject.activeSelf)
				{
					continue;
				}
				Vector3 p = child.localPosition, half = child.localScale / 2;
				minX = Math.Min(minX, p.x - half.x);
				minY = Math.Min(minY, p.y - half.y);
				maxX = Math.Max(maxX, p.x + half.x);
				maxY = Math.Max(maxY, p.y + half.y);
			}
			var sprite = GetComponent<tk2dSlicedSprite>();
			sprite.dimensions = new Vector2((maxX - minX) * _unitsPerLocalUnit + _padding.x, (maxY - minY) * _unitsPerLocalUnit + _padding.y);
			sprite.ForceBuild();
		}
	}
}
