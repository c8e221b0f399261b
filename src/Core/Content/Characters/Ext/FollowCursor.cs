/*
 * Offsets an eye part from its start position by factor units toward a target, easing there each
 * frame. While the left button is held, the target is the pointer's world point. Otherwise the
 * target is a shared random point that is re-rolled now and then.
 */
using UnityEngine;
using Game.Code.Core.AppData;

namespace Game.Code.Core.Content.Characters.Ext
{
    public class FollowCursor : MonoBehaviour
    {
        private Vector3 anchor;

        private Vector3 startPosition;
        public float factor = 1;
        public float speed = 1;
        private Transform _tran;

        /// <summary>
        /// Static, so every FollowCursor looks at the same random point and keeps the last pointer
        /// position after release.
        /// </summary>
        private static Vector3 randomLookAtPos;


        // Use this for initialization
        void Start()
        {
            _tran = gameObject.transform;
            startPosition = gameObject.transform.localPosition;
        }

        void LateUpdate()
        {
            if (Input.GetMouseButton(0))
            {
                anchor = new Vector3(startPosition.x, startPosition.y, startPosition.z);
                Vector3 lookAt = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                randomLookAtPos = lookAt;
                Vector3 direction = Vector3.Normalize(new Vector3(lookAt.x - _tran.position.x, lookAt.y - _tran.position.y, 0));
                Vector3 pos = new Vector3(anchor.x + direction.x * factor, anchor.y + direction.y * factor, anchor.z);
                _tran.localPosition = Vector3.Lerp(_tran.localPosition, pos, Timer.unscaledDeltaTime * 5f * speed);
            }
            else
            {
                // The roll passes with probability (0.05 + health / 1000) percent per frame, so
                // health 50 gives 0.1%; the integer ranges give coordinates from -2 to 1.
                if (Random.Range(0f,100f) < 0.05f + PlayerData.GetInstance().CurrentEgg.health / 1000f)
                {
                    randomLookAtPos = new Vector3(Random.Range(-2, 2), Random.Range(-2, 2), 0);
                }

                anchor = new Vector3(startPosition.x, startPosition.y, startPosition.z);
                Vector3 lookAt = randomLookAtPos;
                Vector3 direction = Vector3.Normalize(new Vector3(lookAt.x - _tran.position.x, lookAt.y - _tran.position.y, 0));
                Vector3 pos = new Vector3(anchor.x + direction.x * factor, anchor.y + direction.y * factor, anchor.z);
                _tran.localPosition = Vector3.Lerp(_tran.localPosition, pos, Timer.unscaledDeltaTime * 5f * speed);
            }
        }

    }
}
