/*
 * Tutorial speech bubble: a prefab with a text mesh, a sliced background sprite and a whistle
 * sprite, whose background is resized at the end of a frame to fit the text. Bubbles register in
 * the static Bubbles list, grow in from zero scale when enabled and, by default, advance one of
 * the tutorial's state counters when clicked. Outside the tutorial in play mode they destroy
 * themselves, and some state-4 hospital and restaurant bubbles also do so once a later area's
 * tutorial has started.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.Code.Core.AppData;
using Game.Code.Core.Content.Places;

namespace Game.Code.Core.UI.UIScripts.Tutorial
{
    [ExecuteInEditMode()]
    public class TutorialBubble : MonoBehaviour
    {
        [SerializeField]
        private int _state = 0;
        [SerializeField]
        private float _spriteXDimToRealRatio = -1;
        [SerializeField]
        private float _spriteYDimToRealRatio = -1;
        [SerializeField]
        private tk2dTextMesh _textMesh;

        [SerializeField]
        private tk2dSlicedSprite _slicedSprite;

        [SerializeField]
        private tk2dSprite _whistle;

        [SerializeField]
        private bool recalculate;

        public bool HospitalOnly;
        public bool PlaygroundOnly;
        public bool RestaurantOnly;

        /// <summary>
        /// Every bubble adds itself here in Awake and leaves in OnDestroy.
        /// </summary>
        public static List<TutorialBubble> Bubbles = new List<TutorialBubble>();

        private Vector3 initialCenterLocPos;

        public bool PushStateOnClick = true;
	    private float _maxDistanceDelta;
        /// <summary>
        /// Tvorba bubliny.
        /// </summary>
        public static TutorialBubble CreateBubble(string text)
        {
            return CreateBubble(text, null, Vector3.zero);
        }

        /// <summary>
        /// Tvorba bubliny.
        /// </summary>
        public static TutorialBubble CreateBubble(string text, Transform parent)
        {
            return CreateBubble(text, parent, Vector3.zero);
        }

        /// <summary>
        /// Tvorba bubliny.
        /// </summary>
        public static TutorialBubble CreateBubble(string text, Transform parent, Vector3 offset)
        {
            // The prefab is loaded under parent, maxChars is set to the text length so no
            // characters are cut off, and then the background is resized.
            TutorialBubble bubble = Prefabs.Load<TutorialBubble>("UI/Tutorial/Bubble", parent);
            bubble._textMesh.text = text;
            bubble._textMesh.maxChars = text.Length;
            bubble.transform.localPosition = offset;
            bubble.UpdateComponent();

            return bubble;
        }

        [UsedImplicitly]
        private void Awake()
        {
            // Registration comes before any early return, so every Awake is matched by the removal
            // in OnDestroy.
            Bubbles.Add(this);

            // A bubble missing any of its three parts stays registered but gets no further setup.
            if (_slicedSprite == null || _textMesh == null || _whistle == null)
                return;

            if (!ApplicationData.IsTutorial && Application.isPlaying)
            {
                Destroy(gameObject);
                return;
            }

            // Moves the text 0.1 toward negative z relative to its current position.
            _textMesh.transform.localPosition += new Vector3(0, 0, -0.1f);
            initialCenterLocPos = _slicedSprite.transform.localPosition;

            _textMesh.OnTextUpdate += UpdateComponent;

            if (PushStateOnClick)
            {
                // A click increments one counter: HospitalOnly wins over RestaurantOnly, which
                // wins over PlaygroundOnly, and with none set, CurrentState is incremented.
                GetComponent<tk2dUIItem>().OnClick += () => {
                    if (HospitalOnly)
                        AppData.Tutorial.Instance.HospitalState++;
                    else if (RestaurantOnly)
                        AppData.Tutorial.Instance.RestaurantState++;
                    else if (PlaygroundOnly)
                        AppData.Tutorial.Instance.PlaygroundState++;
                    else
                        AppData.Tutorial.Instance.CurrentState++;
                };
            }

            // A state-4 hospital bubble is removed once the restaurant tutorial has begun, and a
            // state-4 restaurant bubble once the playground tutorial has begun.
            if (HospitalOnly && State == 4 && AppData.Tutorial.Instance.RestaurantState > 0)
            {
                Destroy(gameObject);
                return;
            }
            else if (RestaurantOnly && State == 4 && AppData.Tutorial.Instance.PlaygroundState > 0)
            {
                Destroy(gameObject);
                return;
            }

            UpdateComponent();
        }

        private void OnDestroy()
        {
            Bubbles.Remove(this);
        }

        private void Update()
        {
            // With ExecuteInEditMode this also runs in the editor. Ticking recalculate stores the
            // ratio of the sprite's inner area (dimensions minus borders) to the text's rendered
            // size; on every frame where recalculate is not set, both ratios are set to 700.
            if (Application.isEditor && recalculate)
            {
                recalculate = false;
                _spriteXDimToRealRatio = (_slicedSprite.dimensions.x - _slicedSprite.borderLeft - _slicedSprite.borderRight) / _textMesh.renderer.bounds.size.x;
                _spriteYDimToRealRatio = (_slicedSprite.dimensions.y - _slicedSprite.borderTop - _slicedSprite.borderBottom) / _textMesh.renderer.bounds.size.y;
            }
            else
            {
                _spriteXDimToRealRatio = 700;
                _spriteYDimToRealRatio = 700;
            }

            // Starts a new resize coroutine every frame.
            UpdateComponent();
        }

        private void UpdateComponent()
        {
            StartCoroutine(ieUpdateComponent());
        }

        private IEnumerator ieUpdateComponent()
        {
            // Waits for the end of the frame so the text mesh's renderer bounds reflect the
            // current text.
            yield return new WaitForEndOfFrame();
            if (_textMesh != null && _slicedSprite != null && _whistle != null)
            {
                string _text = _textMesh.text;
                Bounds bounds = _textMesh.renderer.bounds;
                // Example: with a ratio of 700, text 0.5 world units wide and a lossy x scale of
                // 1, the width becomes 700 × 0.5 / 1 + 25 = 375.
                _slicedSprite.dimensions = new Vector2(_spriteXDimToRealRatio * bounds.size.x / transform.lossyScale.x + 25, _spriteYDimToRealRatio * bounds.size.y / transform.lossyScale.y + 25);
                _slicedSprite.ForceBuild();
            }
        }
        
        protected virtual void OnEnable()
        {
            if (Application.isPlaying)
            {
                // In play mode the bubble pops in by easing its scale from zero to one over half a
                // second.
                transform.localScale = Vector3.zero;
                Ease.Instance.Vector3(Vector3.zero, Vector3.one, 0.5f, EaseType.InOut, UpdateScale, null, false).Start();
            }
        }

        void UpdateScale(Vector3 scale)
        {
            // Unity reports a destroyed component as null, so a scale callback arriving after the
            // bubble is destroyed does nothing.
            if (this != null)
                transform.localScale = scale;
        }

        public int State
        {
            get { return _state; }
        }

        internal void setWidth(int width)
        {
            // Sets the text's wrapping width and rebuilds the text mesh right away.
            _textMesh.wordWrapWidth = width;
            _textMesh.ForceBuild();
        }
    }
}
