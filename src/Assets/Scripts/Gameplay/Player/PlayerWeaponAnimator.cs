/*
 * Wraps the weapon Animator's parameters for the input and player code. The integer Shoot Reload
 * is -1 when a new aim may start and 0 after Shoot. The aim checks read the name of layer 0's
 * current state.
 */
using UnityEngine;
using Common.Utils;

namespace Gameplay.Player {

    public class PlayerWeaponAnimator : MonoBehaviour {
        
        public Animator animator;

        public void Reset() {
            InformShootDone();
            Unaim();
            ShowWeapon();
            animator.SetTrigger("Reset");
            animator.speed = 1f;
        }

        public void EnableDyingSpeed() {
            // Animator speed is the inverse of the slowed time scale, so the weapon keeps
            // real-time pace: a time scale of 0.2 gives speed 5, and the 0.001 floor avoids
            // division by zero.
            animator.speed = 1f / Mathf.Max(0.001f, TimeScaleHelper.value);
        }

        public bool ReadyForAim() {
            return animator.GetInteger("Shoot Reload") == -1;
        }

        public void Aim() {
            animator.SetBool("Aim", true);
        }

        public void Unaim() {
            animator.SetBool("Aim", false);
        }

        public bool ReadyToShoot() {
            // Only the aiming state counts here; CanApplyZoomIn also accepts aim, so the camera
            // can zoom before a shot is allowed.
            return animator.GetCurrentAnimatorStateInfo(0).IsName("aiming");
        }

        public bool CanApplyZoomIn() {
            return animator.GetCurrentAnimatorStateInfo(0).IsName("aiming") ||
                   animator.GetCurrentAnimatorStateInfo(0).IsName("aim");
        }

        public void Shoot() {
            animator.SetInteger("Shoot Reload", 0);
            animator.SetTrigger("Shoot");
        }

        public void ShowWeapon() {
            animator.SetBool("Visible", true);
        }

        public void HideWeapon() {
            animator.SetBool("Visible", false);
        }

        /// Also sets "aiming" state, what means you can start standard aiming
        public void InformShootDone() {
            animator.SetInteger("Shoot Reload", -1);
        }
    }
}
