/*
 * An empty component with no behaviour of its own.
 */
using UnityEngine;

namespace Game.Code.Core.UI.UIScripts.Table
{
	public class TableContentManger : MonoBehaviour
	{
		
	}
}
