/*
 * Horizontal strip that springs back into the x range -0.85 to 0 each LateUpdate and routes
 * presses on its child UI items to its own drag item, so a press on a child also drives the drag.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Code.Core.UI.UIScripts.Table
{
	public class TableShopSlider : MonoBehaviour
	{
		tk2dUIDragItem _drag;
		
		[UsedImplicitly]
		void Awake()
		{
			_drag = GetComponent<tk2dUIDragItem>();

			Vector3 pos = transform.localPosition;
			// The strip starts at x 0.
			pos.x = 0;
			transform.localPosition = pos;
		}
		
		[UsedImplicitly]
		void LateUpdate()
		{
			Vector3 pos = transform.localPosition;

			if (pos.x < -0.85f)
			{
				// Each frame it moves a tenth of the overshoot back, e.g. x -1.05 becomes -1.03.
				pos.x = pos.x + ((-0.85f - pos.x)/10);
			}

			if (pos.x > 0)
			{
				pos.x = pos.x + ((0 - pos.x)/10);
			}

			transform.localPosition = pos;
		}

		List<tk2dUIItem> GetChildrenUIItems()
		{
			var list = new List<tk2dUIItem>();
			
			list.AddRange(GetComponentsInChildren<tk2dUIItem>());
			
			// The slider's own tk2dUIItem is left out; only children are wired.
			list.Remove(GetComponent<tk2dUIItem>());
			
			return list;
		}
		
		[UsedImplicitly]
		void OnEnable()
		{
			foreach (var uiItem in GetChildrenUIItems())
			{
				uiItem.OnDown += _drag.ButtonDown;
				uiItem.OnRelease += _drag.ButtonRelease;
			}
		}
		
		[UsedImplicitly]
		void OnDisable()
		{
			foreach (var uiItem in GetChildrenUIItems())
			{
				// Removes the same handlers added in OnEnable, so re-enabling does not subscribe
				// them twice.
				uiItem.OnDown -= _drag.ButtonDown;
				uiItem.OnRelease -= _drag.ButtonRelease;
			}
		}
	}
}
