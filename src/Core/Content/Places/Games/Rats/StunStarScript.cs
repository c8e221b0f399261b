/*
 * Moves an object around its parent on a sine-driven ellipse and scales it between 0.725 and 1.275
 * as y swings through ±0.055; timeOffset puts copies out of step with each other.
 */
using UnityEngine;

namespace Game.Code.Core.Content.Places.Games.Rats
{
	public class StunStarScript : MonoBehaviour {
		public float timeOffset;
		public float x = 0.17f;
		public float y = 0.055f; 
		public float yoff = 1.6f;



		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
			Vector3 newPosition = new Vector3(Mathf.Sin(Time.time + timeOffset) * x,Mathf.Sin(Time.time + yoff + timeOffset)*y ,transform.localPosition.z);
			transform.localScale = Vector3.one*Mathf.Abs(1-newPosition.y*5);
			transform.localPosition = newPosition;
		}
	}
}
