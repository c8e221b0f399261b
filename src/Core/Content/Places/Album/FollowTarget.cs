/*
 * Moves this object after a target so that, on each axis that is not frozen, it travels Relativity
 * times as far as the target. With Relativity 0.5, a 2-unit target move shifts it 1 unit. Late
 * selects whether this runs in Update or LateUpdate.
 */
using Libs.Extensions;
using UnityEngine;

namespace Game.Code.Core.Content.Places.Album {
    [RequireComponent(typeof(AGTransform))]
    public class FollowTarget : MonoBehaviour {
        public  AGTransform target;
        
        public bool FreezeX;
        public bool FreezeY;
        public bool FreezeZ;
        
        
        public float        Relativity = 0.5f;
        /// <summary>
        /// Hides the inherited transform, so every read and write here goes through AGTransform.
        /// </summary>
        private AGTransform transform;
        private Vector3     offset;
        
        [SerializeField]
        private bool        Late = false;


        private void Awake() {
            transform = GetComponent <AGTransform>();
        }

        private void Start() {
            // Measured once from the starting positions; Progress subtracts it every frame.
            offset = target.position - transform.position;
        }

        private void Update() {
            if (!Late) {
                Progress();
            }
        }

        private void LateUpdate() {
            if (Late) {
                Progress();
            }
        }

        private void Progress() {
            // Until the target reports ready, the object is left where it is.
            if (!target.IsReady) {
                return;
            }

            var move = target.position*Relativity - offset;

            if (FreezeX) {
                move.x = transform.position.x;
            }
            if (FreezeY) {
                move.y = transform.position.y;
            }
            if (FreezeZ) {
                move.z = transform.position.z;
            }

            transform.position = move;
        }
    }
}
