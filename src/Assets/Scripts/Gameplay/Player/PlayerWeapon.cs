/*
 * Turns the weapon toward a target angle inside configured bounds and reports how far it is
 * turned. RotateFor and RotateTo only set the clamped target. Update then moves the actual local
 * rotation toward that target by a fraction of the remaining gap each frame. WaitAndRotateToStart
 * sets the target back to zero after half a second, and PlayerMainCamera reads the rotation
 * factors to tilt the view.
 */
using UnityEngine;
using System.Collections;

namespace Gameplay.Player {

    public class PlayerWeapon : MonoBehaviour {

        public Transform weaponTransform;

        /// <summary>
        /// Player reads it to aim shots and PlayerCrosshair reads it to place the crosshair.
        /// </summary>
        public Transform arrowSpawnTransform { get; private set; }

        Vector3 targetEuler = new Vector3();
        
        /// Weapon

        [Header("Rotation bounds for rotating weapon")]
        public Vector2 minWeaponRotation = new Vector2(-30f, -30f);
        public Vector2 maxWeaponRotation = new Vector2(30f, 30f);

        void Awake() {
            // Awake throws if the weapon has no child named arrowSpawn, so the weapon model must
            // contain one.
            arrowSpawnTransform = weaponTransform.FindChildRecursively("arrowSpawn");

            if (arrowSpawnTransform == null) {
                throw new System.Exception("Couldn't find arrowSpawn child in weapon!");
            }
        }

        void Update() {
            if (weaponTransform != null) {
                UpdateCurrentRotation();
            }
        }

        void UpdateCurrentRotation() {
            Vector3 currentEuler = weaponTransform.localEulerAngles;

            Vector2 diff = new Vector2(Mathf.Abs(Mathf.DeltaAngle(currentEuler.x, targetEuler.x)),
                                       Mathf.Abs(Mathf.DeltaAngle(currentEuler.y, targetEuler.y)));
            // The step is proportional to the remaining gap, which gives an ease-out: a 20 degree
            // gap, a 0.02 s frame and a speed of 5 give 2 degrees this frame.
            diff *= Time.deltaTime * MonoBehaviourSingleton<GlobalConfig>.get.weaponSmoothSpeed;

            currentEuler.x = Mathf.MoveTowardsAngle(currentEuler.x, targetEuler.x, diff.x);
            currentEuler.y = Mathf.MoveTowardsAngle(currentEuler.y, targetEuler.y, diff.y);

            weaponTransform.localEulerAngles = currentEuler;
        }

        public void RotateFor(Vector2 pixelDiff) {
            // Screen x turns the weapon about its y axis, and screen up becomes negative x, which
            // pitches it up. The difference is added to the current angle, not to the previous
            // target.
            Vector3 weaponDiff = new Vector3(-pixelDiff.y, pixelDiff.x, 0f);
            RotateTo(weaponTransform.localEulerAngles + weaponDiff);
        }

        public void WaitAndRotateToStart() {
            StartCoroutine(WaitAndRotateToStartCoroutine(0.5f));
        }

        IEnumerator WaitAndRotateToStartCoroutine(float delay) {
            yield return new WaitForSeconds(delay);
            RotateTo(Vector3.zero);
        }

        void RotateTo(Vector3 euler) {
            euler.x = ClampAngle(euler.x, minWeaponRotation.x, maxWeaponRotation.x);
            euler.y = ClampAngle(euler.y, minWeaponRotation.y, maxWeaponRotation.y);
            
            targetEuler = euler;
        }

        float ClampAngle(float angle, float from, float to) {
            // Angles above 180 are treated as negative so they can be compared with the bounds,
            // and negative results go back to the 0 to 360 range for localEulerAngles. For
            // example, 350 becomes -10, stays inside -30..30 and returns as 350; 200 becomes -160,
            // is clamped to -30 and returns as 330.
            if (angle > 180f) {
                angle -= 360f;
            }

            angle = Mathf.Clamp(angle, from, to);

            if (angle < 0f) {
                angle = 360f + angle;
            }

            return angle;
        }
        
        public float GetCurrentXRotationFactor() {
            float baseAngle = Mathf.DeltaAngle(0f, weaponTransform.localEulerAngles.x);
            float maxAngle = baseAngle < 0 ? minWeaponRotation.x : maxWeaponRotation.x;

            // Dividing by the bound on the side the weapon is turned toward gives -1 to 1 inside
            // the bounds; x at 345 is -15 degrees, which over a -30 bound gives -0.5.
            return baseAngle / Mathf.Abs(maxAngle);
        }
        
        public float GetCurrentYRotationFactor() {
            float baseAngle = Mathf.DeltaAngle(0f, weaponTransform.localEulerAngles.y);
            float maxAngle = baseAngle < 0 ? minWeaponRotation.y : maxWeaponRotation.y;

            return baseAngle / Mathf.Abs(maxAngle);
        }
    }
}
