/*
 * Runs the player rig: it gathers its sibling components, switches them on and off as a group,
 * turns a shot request into an arrow, and turns the arrow's result into on-screen feedback. Awake
 * disables everything and puts the state machine into its loading state. ActivateWith must then be
 * called to place the rig at a spawn transform, store the wind and re-enable input, cameras and
 * weapon. PlayerInput calls Shoot, which spends ammo from the RulesManager stats and hands an
 * arrow request to ShootingManager; the result comes back later through OnHit. Die spends a hit
 * point and slows time while the death animation plays.
 */
using Common.Managers;
using UnityEngine;
using Gameplay.Rules;
using Common.Utils;

namespace Gameplay.Player {

    public class Player : MonoBehaviourSingleton<Player>  {

        public GameObject goActiveOnlyInGameplay;

        public Animator dieAnimator;

        public GameObject discoLight;

        public float heightAboveGround = 1f;

        /// <summary>
        /// Wind for the current activation; it is copied into every ShootInput, so each arrow fired
        /// after one ActivateWith gets the same value.
        /// </summary>
        float wind;

        /// Components

        PlayerInput playerInput;
        PlayerMainCamera playerMainCamera;
        PlayerHitCamera playerHitCamera;
        PlayerWeapon playerWeapon;
        PlayerWeaponAnimator playerWeaponAnimator;
        /// <summary>
        /// Fetched in Awake, but EnableAll and DisableAll never toggle it, unlike the other
        /// components.
        /// </summary>
        PlayerCrosshair playerCrosshair;

        /// Managers
        
        RulesManager rulesManager;

        /// Unity methods

        void Awake() {
            playerInput = GetComponent<PlayerInput>();
            playerMainCamera = GetComponent<PlayerMainCamera>();
            playerHitCamera = GetComponent<PlayerHitCamera>();
            playerWeapon = GetComponent<PlayerWeapon>();
            playerWeaponAnimator = GetComponent<PlayerWeaponAnimator>();
            playerCrosshair = GetComponent<PlayerCrosshair>();

            // With everything off, no input, camera zoom or weapon animation runs until
            // ActivateWith places the rig.
            DisableAll();

            rulesManager = Manager.Get<RulesManager>();
            Manager.Get<StateMachineManager>().SetState<Gameplay.States.LoadingState>();

            PlayerSession.IncrementSessionNo();
        }

        void EnableAll() {
            playerInput.enabled = true;
            playerMainCamera.enabled = true;
            playerHitCamera.enabled = true;
            playerWeapon.enabled = true;
            playerWeaponAnimator.enabled = true;
            goActiveOnlyInGameplay.SetActive(true);
        }

        void DisableAll() {
            playerInput.enabled = false;
            playerMainCamera.enabled = false;
            playerHitCamera.enabled = false;
            playerWeapon.enabled = false;
            playerWeaponAnimator.enabled = false;
            goActiveOnlyInGameplay.SetActive(false);
        }

        /// <summary>
        /// Becomes true on the first ActivateWith and is not cleared anywhere here, so it tells
        /// whether the rig has been placed at least once.
        /// </summary>
        public bool initializedDuringThisSession { get; private set; }

        /// Public methods
        
        public void ActivateWith(Transform positionTransform, float wind) {
            // Clears the death pose set by Die, so a rig that has died stands up again when
            // reused.
            dieAnimator.SetBool("Dead", false);
            
            // Lifts the rig above the spawn point: with the default 1, a spawn at y = 0 puts the
            // player at y = 1.
            transform.position = positionTransform.position + Vector3.up * heightAboveGround;
            transform.rotation = positionTransform.rotation;

            this.wind = wind;

            EnableAll();
            
            // Drops any touch still held from the previous round and returns the weapon animator
            // to ready, visible and unaimed.
            playerInput.Reset();
            playerWeaponAnimator.Reset();

            initializedDuringThisSession = true;
        }
        
        public void HideWeapon() {
            playerWeaponAnimator.HideWeapon();
        }

        public void Deactivate() {
            DisableAll();
        }
        
        public bool HasAmmo() {
            // At 0 remaining ammo, PlayerInput stops reading touches.
            return rulesManager.stats.remainingAmmo > 0;
        }
        
        public void Shoot() {
            // Ammo is not checked here; callers check HasAmmo first, as PlayerInput does.
            rulesManager.stats.remainingAmmo--;

            playerWeaponAnimator.Shoot();

            ShootingManager shootingManager = Manager.Get<ShootingManager>();

            Vector3 spawnScreenPoint = Camera.main.WorldToScreenPoint(playerWeapon.arrowSpawnTransform.position);
            // The direction is the camera ray through the spawn point's screen position. The arrow
            // therefore leaves along the line of sight through the crosshair, which
            // PlayerCrosshair draws at that same point, and not along the weapon's own forward.
            Vector3 shootDir = Camera.main.ScreenPointToRay(spawnScreenPoint).direction;

            float shootSpeed = MonoBehaviourSingleton<GlobalConfig>.get.arrowShootPower;

            ShootingManager.ShootInput shootInput = new ShootingManager.ShootInput()
            {
                position = playerWeapon.arrowSpawnTransform.position,
                direction = shootDir,
                wind = wind,
                speed = shootSpeed,
                onHitCallback = OnHit
            };
            // Returns at once; OnHit runs later, when the arrow lands.
            shootingManager.RequestShoot(shootInput);
        }

        void OnHit(ShootingManager.ShootOutput output) {
            // The floating points label appears for every scoring enemy hit, even when the hit
            // camera below is skipped.
            if (output.gotEnemy && output.points > 0) {
                playerHitCamera.ShowPoints(output.hitPosition, output.points);
            }

            if (rulesManager.HasScoreRules()) {
                return;
            }

            // If the player is already holding a touch for the next shot, the hit camera is
            // skipped so it does not cover the aim.
            if(playerInput.IsTouching())
            {
                return;
            }
            
            if (output.gotEnemy && output.points > 0) {
                playerHitCamera.StartHitCameraWithPoints(output.hitPosition, Camera.main.transform.forward, output.points);
            }
            else {
                playerHitCamera.StartHitCamera(output.hitPosition, Camera.main.transform.forward);
            }
        }

        public void Die() {
            // Slow motion starts first because EnableDyingSpeed below reads this value to keep the
            // weapon animation at real-time pace.
            TimeScaleHelper.value = MonoBehaviourSingleton<GlobalConfig>.get.dieTimeScale;

            rulesManager.stats.hp--;

            // Die expects the current state to be GameplayState, whose death animation is started
            // here.
            Gameplay.States.GameplayState state = Manager.Get<StateMachineManager>().currentState as Gameplay.States.GameplayState;
            state.ShowDeathAnimation();

            dieAnimator.SetBool("Dead", true);
            playerWeaponAnimator.EnableDyingSpeed();
        }
        
        public void SetBloomIntensity(float intensity) {
            playerMainCamera.SetBloomIntensity(intensity);
        }
    }
}
