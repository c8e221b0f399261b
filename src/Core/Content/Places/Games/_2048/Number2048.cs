/*
 * One tile of the 2048 board. It scales in on Start, takes its colour from a shared random table
 * indexed by its value, and eases to a cell's position when moved.
 */
using System.Collections.Generic;
using Independent;
using UnityEngine;

namespace Game.Code.Core.Content.Places.Games._2048 {
    public class Number2048 : MonoBehaviour {
        [SerializeField]
        private tk2dSlicedSprite sliced;

        [SerializeField]
        private tk2dTextMesh text;

        public bool HasAction { get; set; }

        void Start () {
            var coroutine = Ease.Instance.Vector3 (Vector3.zero, Vector3.one, 0.3f, EaseType.InOut, vector3 => {
                // this != null stops the callback once the tile has been destroyed, for example by
                // a merge, while the ease is still running.
                if (this != null) {
                    transform.localScale = vector3;
                }
            }, () => { }, false);
            transform.localScale = Vector3.zero;
            coroutine.Start();
            HasAction = true;
        }

        /// <summary>
        /// Shared by every tile and filled once by RandomizeColors; while it is still null, setting
        /// Value cannot look up a colour.
        /// </summary>
        private static List <Color> colors;

        public void RandomizeColors() {
            if (colors == null) {
                colors = new List<Color> (10000);

                for (int i = 0; i < 100000; i++) {
                    colors.Add (new Color (Random.Range (0f, 1f), Random.Range (0f, 1f), Random.Range (0f, 1f)));
                }
            }
        }

        private int _value;

        public int Value {
            get { return _value; }
            set {
                _value          = value;
                text.text       = "" + value;
                // Each value takes the colour at its own index, so all tiles with the same value
                // share one colour for the session.
                sliced.color    = colors [value];
                sliced.ForceBuild ();
            }
        }

        public void Move(int x, int y) {
            // Cell indices are centred on the board: cell 0 sits at -1.5 steps and cell 3 at +1.5.
            var vec = new Vector3 ((x - 1.5f) * Game2048.Step, (y - 1.5f) * Game2048.Step, transform.localPosition.z);
            Ease.Instance.Vector3 (transform.localPosition, vec, 0.3f, EaseType.InOut, vector3 => {
                if (this != null) {
                    transform.localPosition = vector3;
                }
            }, () => { }, false).Start();
        }
    }
}
