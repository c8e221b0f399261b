/*
 * Persistent singleton that, on Start, clones the template row once for each listed InAppObject,
 * skipping nulls, fortumo entries and unlocked ones. The clones are stacked 0.45 apart downward
 * under the template's parent. Close destroys the whole shop object.
 */
using System;
using Game.Code.Core.Content.ShopItems;
using UnityEngine;
using System.Collections.Generic;

namespace Game.Code.Core.UI.UIScripts.Table
{
	public class InAppTableShop : MonoSingletonPersistent<InAppTableShop>
	{
		public InAppContent PrefabContent;
		public List<InAppObject> objects;

		void Start ()
		{
			float currentY = 0;
			foreach (InAppObject inAppObject in objects)
			{
				if (inAppObject == null) continue;
				if (inAppObject.Action == InAppObject.RequiredAction.fortumo) continue;
				if (inAppObject.unlocked) continue;
				var content = ((GameObject) Instantiate(PrefabContent.gameObject)).GetComponent<InAppContent>();
				content.transform.parent = PrefabContent.transform.parent;
				content.transform.localPosition = PrefabContent.transform.localPosition + new Vector3(0, currentY, 0);
				content.InApp = inAppObject;
				currentY += -0.45f;
			}

			// The template is hidden only after cloning.
			PrefabContent.gameObject.SetActive(false);
		}

		public void Close()
		{
			Destroy(gameObject);
		}

		void Open()
		{
			
		}
	}
}
