/*
 * A Button that shifts its first child by pressedOffset while pressed or disabled and plays the
 * button sound on each press. It captures the child's rest position in Start and applies it only
 * in play mode.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    public class VisualPressButton : Button
    {

        public Vector2 pressedOffset = new Vector2(0f, -5f);

        private RectTransform child;
        private Vector2 initialChildPos;

        protected override void Start()
        {
            base.Start();

            if (Application.isPlaying)
            {
                // The first child must have a RectTransform; its position at Start is the rest
                // position every later state returns to.
                child = transform.GetChild(0).GetComponent<RectTransform>();
                initialChildPos = child.anchoredPosition;
            }
        }

        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            base.DoStateTransition(state, instant);

            // State transitions can run before Start or in edit mode; this check leaves the child
            // alone then.
            if (child != null && Application.isPlaying)
            {
                child.anchoredPosition = (state == SelectionState.Pressed || state == SelectionState.Disabled) ? initialChildPos + pressedOffset : initialChildPos;

                if (state == SelectionState.Pressed)
                {
                    global::GameRoot.Sound.Play2DSound(global::SoundManager.SoundClipTypes.Button);
                }
            }
        }
    }
}
