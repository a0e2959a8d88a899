/*
 * Turns one press, drag and release of the primary pointer into aiming and a shot. A press inside
 * the allowed screen area while the weapon is ready starts aiming and shows an analog control at
 * the press point. While the pointer is held, the offset from that point steers the weapon, with a
 * time-based shake added. Release, or holding past the last key of the shake curve, ends the aim,
 * and the shot fires only if the weapon animator is in its aiming state. Nothing is read while
 * ammo is out.
 */
using UnityEngine;

namespace Gameplay.Player {

    public class PlayerInput : MonoBehaviour {

        public AnalogController analog;

        /// <summary>
        /// Bounds are fractions of screen width and height; with the defaults, a press within the
        /// outer 10% on any side does not start aiming.
        /// </summary>
        [Header("Touch start bounds (percent)")]
        public Vector2 touchStartMin = new Vector2(0.1f, 0.1f);
        public Vector2 touchStartMax = new Vector2(0.9f, 0.9f);

        /// <summary>
        /// Aim time limit in seconds, so aiming ends when the shake curve ends.
        /// </summary>
        float autoShootAfter;

        Vector2? touchStart = null;
        float touchStartTime;

        Player player;
        PlayerWeapon weapon;
        PlayerWeaponAnimator weaponAnimator;
        PlayerCrosshair crosshair;

        bool inputBlock;
        bool touching;
        
        public bool IsTouching() {
            return touching;
        }

        void Awake() {
            analog.gameObject.SetActive(false);
            
            player = GetComponent<Player>();
            weapon = GetComponent<PlayerWeapon>();
            weaponAnimator = GetComponent<PlayerWeaponAnimator>();
            crosshair = GetComponent<PlayerCrosshair>();

            touching = false;
            inputBlock = false;

            // Indexing Length - 1 requires the curve to have at least one key.
            Keyframe finalFrame = MonoBehaviourSingleton<GlobalConfig>.get.weaponShakeFactorByTime.keys[
                MonoBehaviourSingleton<GlobalConfig>.get.weaponShakeFactorByTime.keys.Length - 1];

            autoShootAfter = finalFrame.time;
        }

        /// <summary>
        /// Resets touching state (so if player holds the analog, it won't be applied once new arrow prepares)
        /// </summary>
        public void Reset() {
            inputBlock = false;
            touching = false;
            touchStart = null;
        }

        void Update() {
            if (!inputBlock) {
                UpdateTouch();
            }
        }

        void UpdateTouch() {
            // With no ammo, touches are ignored, including one already in progress.
            if (!player.HasAmmo()) {
                return;
            }

            if (!touching) {
                // ReadyForAim requires the reload value to be -1, so a press during the shoot and
                // reload cycle is ignored, not queued.
                bool canStartTouching = weaponAnimator.ReadyForAim() && IsCorrectTouchDown();

                if (canStartTouching) {
                    PerformTouchStart();
                    StartAim();
                    touching = true;
                }
            }
            else {
                // If the curve's last key is at 3 s, a touch held past 3 s ends as if released.
                bool finished = IsCorrectTouchUp() || Time.time > touchStartTime + autoShootAfter;

                if (!finished) {
                    PerformTouchContinue();
                }
                else {
                    PerformTouchEnd();
                    StartUnaim();

                    // A release before the animator reaches its aiming state cancels the shot
                    // without spending ammo.
                    if (weaponAnimator.ReadyToShoot()) {
                        PerformShoot();
                    }

                    touching = false;
                }
            }
        }
        
        void StartAim() {
            weaponAnimator.Aim();
            crosshair.SetCrosshairVisible(true);
        }

        void StartUnaim() {
            weaponAnimator.Unaim();
            crosshair.SetCrosshairVisible(false);
        }

        bool IsCorrectTouchDown() {
            if (Input.GetMouseButtonDown(0)) {
                Vector2 mousePos = Input.mousePosition;

                if (TouchStartCorrect(mousePos)) {
                    return true;
                }
            }

            return false;
        }

        bool TouchStartCorrect(Vector2 touchPos) {
            // Position is divided by screen size: x = 50 on a 1000-pixel-wide screen gives 0.05,
            // below the default 0.1 minimum, so the press is rejected.
            Vector2 factorTouchPos = GetFactorTouchPos(Input.mousePosition);

            return factorTouchPos.x > touchStartMin.x &&
                   factorTouchPos.x < touchStartMax.x &&
                   factorTouchPos.y > touchStartMin.y &&
                   factorTouchPos.y < touchStartMax.y;
        }

        bool IsCorrectTouchUp() {
            return Input.GetMouseButtonUp(0);
        }

        void PerformTouchStart() {
            touchStart = (Vector2)Input.mousePosition;
            touchStartTime = Time.time;

            analog.gameObject.SetActive(true);
            analog.SetPosition(touchStart.Value);
        }

        void PerformTouchContinue() {
            // The offset is measured from the press point, not from the last frame, and RotateFor
            // adds it to the current weapon angle every frame, so holding an offset keeps turning
            // the weapon like a joystick.
            Vector2 mouseDiff = (Vector2)Input.mousePosition - touchStart.Value;
            analog.SetFingerOffset(mouseDiff);

            // Screen.dpi is 0 when unknown, and 160 is used instead. For example, 80 pixels at 160
            // dpi is 0.5 inch, which is then multiplied by rotationSpeed.
            Vector2 pixelsToInches = mouseDiff / (Screen.dpi > 0 ? Screen.dpi : 160f);
            Vector2 weaponShake = GetCurrentShakeFactor();
            Vector2 weaponDiff = pixelsToInches * MonoBehaviourSingleton<GlobalConfig>.get.rotationSpeed + weaponShake;

            weapon.RotateFor(weaponDiff);
        }

        Vector2 GetCurrentShakeFactor() {
            float elapsedTime = Time.time - touchStartTime;

            GlobalConfig config = MonoBehaviourSingleton<GlobalConfig>.get;
            float factor = config.weaponShakeFactorByTime.Evaluate(elapsedTime);
            float sizeFactor = config.weaponMaxShakeSize;


            // The curve value also scales the noise coordinate, so the shake pattern advances
            // faster where the curve is higher.
            float elapsedMinFactor = elapsedTime * factor;
            Vector2 shake = new Vector2(Mathf.PerlinNoise(elapsedMinFactor, 0f), Mathf.PerlinNoise(0f, elapsedMinFactor));
            // PerlinNoise gives roughly 0 to 1; this remaps it to about -1 to 1 before scaling by
            // the curve value and weaponMaxShakeSize.
            shake = shake * 2f - Vector2.one;
            shake *= factor * sizeFactor;

            return shake;
        }

        Vector2 GetFactorTouchPos(Vector2 touchPos) {
            return new Vector2(touchPos.x / Screen.width, touchPos.y / Screen.height);
        }

        void PerformTouchEnd() {
            touchStart = null;
            
            analog.gameObject.SetActive(false);
            
            // The weapon returns to its rest angle after PlayerWeapon's delay.
            weapon.WaitAndRotateToStart();
        }

        void PerformShoot() {
            player.Shoot();
        }
    }
}
