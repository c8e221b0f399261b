using UnityEngine;

namespace Libs.Extensions
{
	/// <summary>
	/// The world position of this object's transform, ready once the component has started.
	/// </summary>
	public class AGTransform : MonoBehaviour
	{
		public bool IsReady { get; private set; }

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		private void Start()
		{
			IsReady = true;
		}
	}
}
