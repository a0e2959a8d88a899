/*
 * Places an on-screen analog stick. SetPosition anchors it where the touch began, and
 * SetFingerOffset shifts the whole control slightly toward the finger and moves the inner gauge
 * within it. Screen pixels are converted to canvas units through the canvas scale factor.
 */
using Common.Managers;
using UnityEngine;

namespace Gameplay.Player
{
    public class AnalogController : MonoBehaviour
    {
        public RectTransform gaugeTransform;

        private RectTransform transformToMove;
        private Vector2 basePosition;
        private Vector2 fingerOffset;
        private Vector2 thirdOfScreen;
        private Canvas canvas;

        public float fingerToGaugeDivider = 5f;
        public float fingerToBasePositionFactor = 0.15f;
        public float maxAnchorOffset = 0.3f;

        void Awake()
        {
            transformToMove = (RectTransform)transform;
            canvas = Manager.Get<CanvasManager>().canvas;
            // Finger offsets are normalized by a third of the screen size, measured here at
            // wake-up.
            thirdOfScreen = new Vector2(Screen.width, Screen.height) / 3;
        }

        public void SetPosition(Vector2 position)
        {
            basePosition = position;
            fingerOffset = Vector2.zero;
            UpdatePosition();
        }

        public void SetFingerOffset(Vector2 offset)
        {
            this.fingerOffset = offset;
            UpdatePosition();
            SetRotationBaseOnOffset(offset);
        }

        private void UpdatePosition()
        {
            var pos = basePosition;
            pos += fingerOffset * fingerToBasePositionFactor;
            transformToMove.anchoredPosition = pos / canvas.scaleFactor;
        }

        private void SetRotationBaseOnOffset(Vector2 fingerOffset)
        {
            Vector2 anchoredOffset = Vector2.zero;

            // Example on a 1920x1080 screen at scale 1: offset (320,0) becomes (0.5,0), divided by
            // 5 gives (0.1,0), so the gauge anchors at (0.6,0.5). Offset (1280,720) gives
            // (0.4,0.4), which is clamped to length 0.3.
            anchoredOffset = new Vector2(fingerOffset.x / thirdOfScreen.x, fingerOffset.y / thirdOfScreen.y);
            anchoredOffset = anchoredOffset / fingerToGaugeDivider / canvas.scaleFactor;

            if (anchoredOffset.magnitude > maxAnchorOffset)
            {
                anchoredOffset = anchoredOffset.normalized * maxAnchorOffset;
            }

            var pos = new Vector2(.5f, .5f) + anchoredOffset;
            gaugeTransform.anchorMax = gaugeTransform.anchorMin = pos;
        }
    }
}
