/*
 * Moves the lower clip edge of a clipped sprite toward the pointer while the mouse button is held
 * and the current egg is awake, so the sprite opens more the closer the pointer is.
 */
using Game.Code.Core.AppData;
using UnityEngine;

namespace Game.Code.Core.Content.Characters.Ext
{
	public class Blinkr : MonoBehaviour
	{
		private tk2dClippedSprite _cs;
		private Vector2 _last;

		// Use this for initialization
		void Start()
		{
			_cs = GetComponent<tk2dClippedSprite>();
		}

		// Update is called once per frame
        void LateUpdate()
        {
            if (_cs != null && PlayerData.GetInstance().CurrentEgg != null)
		    {
		        _last = _cs.clipBottomLeft;
		        if (Input.GetMouseButton(0) && !PlayerData.GetInstance().CurrentEgg.isSleeping)
		        {
		            Vector3 view = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		            // 1 minus the world-space distance from the sprite to the pointer, kept within
		            // 0.15 to 1; for example, 0.4 units away gives 0.6. Lerping from the last
		            // value at 5 × unscaled delta time eases the change.
		            float lower = 1 - (Vector2.Distance(new Vector2(transform.position.x, transform.position.y),
		                new Vector2(view.x, view.y)));                                       
                    if (lower < 0.15f)
		                lower = 0.15f;
		            if (lower > 1) lower = 1;
		            _cs._clipBottomLeft = Vector2.Lerp(_last, new Vector2(0, lower), Timer.unscaledDeltaTime*5);
		        }
		    }
        }
	}
}
