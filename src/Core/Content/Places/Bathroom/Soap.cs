/*
 * Draggable soap that eases back to its starting local position when released and is pinned at z
 * -9 while held.
 */
using UnityEngine;

namespace Game.Code.Core.Content.Places.Bathroom {
    public class Soap : MonoBehaviour {
        private Vector3 initialPos;
        /// <summary>
        /// SmoothDamp needs its velocity to persist between frames, so the velocity is kept in a
        /// field.
        /// </summary>
        private Vector3 veclocity;

        private void Start() {
            initialPos                                  = transform.localPosition;
            GetComponent <tk2dUIDragItem> ().enableSliding = false;
        }

        private void Update() {
            var drag = GetComponent <tk2dUIDragItem> ();

            if (!drag.IsBtnActive && !drag.isSliding) {
                transform.localPosition = Vector3.SmoothDamp (transform.localPosition, initialPos, ref veclocity, 0.1f);
            } else {
                transform.localPosition = new Vector3 (transform.localPosition.x, transform.localPosition.y, -9f);
            }
        }
    }
}
