/*
 * Narrows the main camera's field of view while the weapon animator is in an aim state, and tilts
 * the camera toward where the weapon points. FixedUpdate starts a zoom in or out when the
 * animator's state changes, and eases the field of view between the configured main and zoom
 * values. It then sets the camera rotation from how far the view is zoomed and from PlayerWeapon's
 * rotation factors. At the main field of view the rotation is zero, so the tilt appears only while
 * zoomed. Awake registers an aim lerp effect on a rotation effects controller.
 */
using UnityEngine;
using Common.Behaviours.RotationEffects;
using UnityStandardAssets.ImageEffects;

namespace Gameplay.Player {

    public class PlayerMainCamera : MonoBehaviour {

        public Camera mainCamera;

        /// Rotation modifiers

        public LerpRotationEffect aimLerpModifier = new LerpRotationEffect();

        /// Components
        
        PlayerWeapon weapon;
        PlayerWeaponAnimator weaponAnimator;

        /// State

        bool fovZooming;
        float targetFov;
        float zoomStartTime;
        float zoomDuration;
        Common.Utils.EaseType easeType;

        RotationEffectsController rotationsController;
        
        void Awake() {
            weapon = GetComponent<PlayerWeapon>();
            weaponAnimator = GetComponent<PlayerWeaponAnimator>();

            rotationsController = new RotationEffectsController(false);
            rotationsController.AddModifier(0, aimLerpModifier);

            // Starts with a zoom out, so the first steps ease toward cameraFovMain.
            FovStartZoomOut();
        }

        void FixedUpdate() {
            // fovZooming records which zoom was started last, so each change in the animator
            // starts one zoom instead of restarting it every step.
            if (weaponAnimator.CanApplyZoomIn() && !fovZooming) {
                FovStartZoomIn();
            }
            else if (!weaponAnimator.CanApplyZoomIn() && fovZooming) {
                FovStartZoomOut();
            }
            
            if (mainCamera.fieldOfView != targetFov) {
                FovUpdateZoom();
            }

            UpdateCameraRotation();
        }

        void FovStartZoomIn() {
            zoomStartTime = Time.time;
            zoomDuration = MonoBehaviourSingleton<GlobalConfig>.get.cameraFovZoomInDuration;
            easeType = MonoBehaviourSingleton<GlobalConfig>.get.cameraFovZoomInEaseType;

            fovZooming = true;
            targetFov = MonoBehaviourSingleton<GlobalConfig>.get.cameraFovZoom;
        }

        void FovStartZoomOut() {
            zoomStartTime = Time.time;
            zoomDuration = MonoBehaviourSingleton<GlobalConfig>.get.cameraFovZoomOutDuration;
            easeType = MonoBehaviourSingleton<GlobalConfig>.get.cameraFovZoomOutEaseType;

            fovZooming = false;
            targetFov = MonoBehaviourSingleton<GlobalConfig>.get.cameraFovMain;
        }

        void FovUpdateZoom() {
            float factor = Mathf.Clamp((Time.time - zoomStartTime) / zoomDuration, 0f, 1f);

            if (fovZooming) {
                // The ease always runs from cameraFovZoom to cameraFovMain, so zooming in runs the
                // factor backwards from 1 to 0 to move toward the zoom value.
                factor = 1f - factor;
            }

            mainCamera.fieldOfView = Common.Utils.Easing.Ease(
                easeType,
                MonoBehaviourSingleton<GlobalConfig>.get.cameraFovZoom, 
                MonoBehaviourSingleton<GlobalConfig>.get.cameraFovMain,
                factor);
        }

        void UpdateCameraRotation() {
            // With a main FOV of 60 and a current FOV of 40, factorX is 20 and factorY is 10; with
            // the weapon at its full pitch bound (factor 1), the camera pitches 10 degrees.
            float factorX = MonoBehaviourSingleton<GlobalConfig>.get.cameraFovMain - mainCamera.fieldOfView;
            float factorY = (MonoBehaviourSingleton<GlobalConfig>.get.cameraFovMain - mainCamera.fieldOfView) / 2;
            // Yaw is weighted by 2.5 minus the aspect, so wider screens turn less: at 16:9 (about
            // 1.78) the weight is about 0.72.
            float weaponFactorY = weapon.GetCurrentYRotationFactor() * (2.5f - mainCamera.aspect);
            float weaponFactorX = weapon.GetCurrentXRotationFactor();
            mainCamera.transform.localEulerAngles = new Vector3(factorY * weaponFactorX, factorX * weaponFactorY, 0f);
        }

        public void SetBloomIntensity(float intensity) {
            mainCamera.GetComponent<BloomOptimized>().intensity = intensity;
        }
    }
}
