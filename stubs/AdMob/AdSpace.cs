// Stand-in for the ad SDK's banner component: no ad is shown; it only has a size and is enabled or not.
using UnityEngine;

namespace AdMob
{
	public class AdSpace : MonoBehaviour
	{
		/// <summary>
		/// The banner size, set by the host as the inspector would.
		/// </summary>
		public Vector2 size;
	}
}
