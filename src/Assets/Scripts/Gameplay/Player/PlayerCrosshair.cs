/*
 * Fades a screen-space crosshair in and out and keeps it over the arrow spawn point.
 * SetCrosshairVisible records a start time, a delay, a duration and the alpha to fade from, and
 * Update lerps toward the target each frame until it is reached. Timing uses real time, so the
 * fade keeps its pace when the time scale is lowered. While any alpha is visible, the image's
 * anchors follow the spawn point's viewport position.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay.Player {

    public class PlayerCrosshair : MonoBehaviour {

        public Image crosshairImage;
        public RectTransform crosshairRect;

        public bool enableGUICrosshair = true;

        public float fadeInDelay = 0.5f;
        public float fadeInDuration = 0.5f;
        public float fadeOutDelay = 0.5f;
        public float fadeOutDuration = 0.5f;
        
        float lastFadeStart;
        float currentAlpha;
        /// <summary>
        /// The alpha the fade starts from. SetCrosshairVisible copies the current alpha here, so a
        /// fade reversed midway continues from where it is instead of jumping.
        /// </summary>
        float lastTargetAlpha;
        float targetAlpha;
        float currentFadeDelay;
        float currentFadeDuration;

        PlayerWeapon playerWeapon;

        void Start() {
            playerWeapon = GetComponent<PlayerWeapon>();

            SetCrosshairVisible(false, true);
        }

        void Update() {
            // Once the lerp factor reaches 1, the alpha equals the target exactly and fading
            // stops.
            if (currentAlpha != targetAlpha) {
                UpdateCrosshairAlphaFade();
            }

            if (currentAlpha > 0f) {
                UpdateCrosshairPositionFromScope();
            }
        }

        void UpdateCrosshairAlphaFade() {
            // With the default 0.5 s delay and 0.5 s duration, at 0.75 s after the start only 0.25
            // s counts, so the factor is 0.5 and a fade in from 0 gives alpha 0.5.
            float timeFromLastFade = Mathf.Max(0f, Time.realtimeSinceStartup - lastFadeStart - currentFadeDelay);
            float factor = Mathf.Clamp(timeFromLastFade / currentFadeDuration, 0f, 1f);
            float newAlpha = Mathf.Lerp(lastTargetAlpha, targetAlpha, factor);

            currentAlpha = newAlpha;
            SetCrosshairAlpha(currentAlpha);
        }
        
        void UpdateCrosshairPositionFromScope() {
            Vector3 weaponWorldPoint = playerWeapon.arrowSpawnTransform.position;
            Vector2 cameraPoint = Camera.main.WorldToViewportPoint(weaponWorldPoint);

            // Viewport coordinates run from 0 to 1, the same range as anchors, so both anchors pin
            // the rect at that point; a spawn point at the screen centre gives anchors (0.5, 0.5).
            crosshairRect.anchorMin = crosshairRect.anchorMax = cameraPoint;
        }

        void SetCrosshairAlpha(float alpha) {
            // With the GUI crosshair off, the alpha still advances; only the image is left
            // unchanged.
            if (enableGUICrosshair) {
                crosshairImage.color = new Color(1f, 1f, 1f, alpha);
            }
        }

        public void SetCrosshairVisible(bool visible, bool immediate = false) {
            float newAlpha = visible ? 1f : 0f;

            currentFadeDuration = visible ? fadeInDuration : fadeOutDuration;
            currentFadeDelay = visible ? fadeInDelay : fadeOutDelay;

            // Setting all three alphas at once leaves Update no difference to fade.
            if (immediate) {
                currentAlpha = lastTargetAlpha = targetAlpha = newAlpha;
                SetCrosshairAlpha(newAlpha);
            }
            else {
                lastTargetAlpha = currentAlpha;
                targetAlpha = newAlpha;
                lastFadeStart = Time.realtimeSinceStartup;
            }
        }
    }
}
