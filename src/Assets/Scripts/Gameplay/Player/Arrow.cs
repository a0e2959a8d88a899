/*
 * Drives a shot arrow. Go applies the launch impulse and starts flight, and FixedUpdate pushes the
 * arrow sideways by wind and turns it to face its velocity. The first collision freezes the arrow,
 * attaches it to what it hit and reports the hit through the enemy or scenery callback. On wood or
 * stone it then runs a decaying wobble.
 */
using Gameplay;
using UnityEngine;

namespace Gameplay.Player
{
    [RequireComponent(typeof(ArrowSmudge))]
    public class Arrow : MonoBehaviour
    {
        public class HitInfo
        {
            public Arrow arrow;
            public Vector3 hitPoint;
            public Vector3 hitDir;
            public Vector3 hitNormal;
            public GameObject hitGameObject;
        }

        public delegate void OnHit(ShootingManager.ShootInput input, HitInfo hitInfo);

        enum Mode
        {
            WAITING_FOR_INIT,
            FLYING,
            HIT
        }

        /// <summary>
        /// Euler's number, the base of the exponential decay in Damp.
        /// </summary>
        private const float EP = 2.71828182846f;

        private Rigidbody body;
        private Animator arrowAnimator;
        private ArrowSmudge arrowSmudge;
        private float wind;
        private ShootingManager.ShootInput input;
        private OnHit onHitEnemy;
        private OnHit onHitScenery;
        private Mode mode;

        private float shakeStartTime;
        private float shakeLength;

        private bool hitHardSurface;

        public Transform transformToShake;

        public void Go(ShootingManager.ShootInput input, OnHit onHitEnemy, OnHit onHitScenery)
        {
            this.onHitEnemy = onHitEnemy;
            this.onHitScenery = onHitScenery;
            this.input = input;
            float power = input.speed;
            wind = input.wind;
            body = GetComponent<Rigidbody>();

            body.AddForce(transform.forward * power, ForceMode.Impulse);

            mode = Mode.FLYING;
        }

        private void FixedUpdate()
        {
            // body is assigned only in Go, so no wind acts before launch; after impact the
            // Rigidbody is destroyed.
            if (body != null)
                body.AddForce(this.transform.right * wind * GlobalConfig.get.windMaxPower, ForceMode.Acceleration);

            if (mode == Mode.FLYING)
            {
                LookAtVelocityDirPlusRandom();
            }
            else if (mode == Mode.HIT)
            {
                if (hitHardSurface)
                {
                    Shake();
                }
            }
        }

        private void LookAtVelocityDirPlusRandom()
        {
            Vector3 arrowDirection;

            if (body.velocity.magnitude > 1f)
            {
                // A blend weight of 0 returns the normalized velocity unchanged, so the arrow
                // faces exactly along its flight. Below 1 unit/s of speed the last rotation is
                // kept.
                arrowDirection = Vector3.Lerp(body.velocity.normalized, Random.insideUnitSphere, 0);
                body.MoveRotation(Quaternion.LookRotation(arrowDirection, Vector3.up));
            }
        }

        private void Shake()
        {
            if (Time.time < shakeStartTime + GlobalConfig.get.arrowHitShakeDuration)
            {
                float dt = Time.time - shakeStartTime;
                var f = Damp(dt);
                transformToShake.localEulerAngles = new Vector3(0, f, 0);
            }
        }

        private float Damp(float timeElapsed)
        {
            // Damped cosine in degrees: power*cos(t/length)*e^(-t*damp). With power 0.5, length 1
            // and damp 0.5 it is 0.5 at t=0, and at t=0.5 about 0.5*0.878*0.779 = 0.34.
            return GlobalConfig.get.arrowHitShakePower * Mathf.Cos(timeElapsed / shakeLength) * Mathf.Pow(EP, -Mathf.Abs(timeElapsed) * GlobalConfig.get.arrowHitShakeDamp);
        }

        void OnCollisionEnter(Collision collision)
        {
            // Stopping and removing the body and collider keeps the arrow where it struck and ends
            // further collisions and physics forces.
            body.velocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
            Destroy(body);
            Destroy(GetComponent<Collider>());
            GetComponent<ArrowSmudge>().StopShowingLine();

            // Parenting with world position kept makes the arrow stay stuck to the object it hit
            // and move with it.
            transform.SetParent(collision.transform, true);

            var hitInfo = new HitInfo()
            {
                arrow = this,
                hitPoint = collision.contacts[0].point,
                hitDir = transform.forward,
                hitNormal = collision.contacts[0].normal,
                hitGameObject = collision.gameObject,
            };

            Debug.Log("trafilo w " + collision.gameObject.name + " " + LayerMask.LayerToName(collision.gameObject.layer));

            // Only objects on the layer named Enemy go to the enemy callback; every other hit
            // counts as scenery.
            if (LayerMask.LayerToName(collision.gameObject.layer) == "Enemy")
                onHitEnemy(input, hitInfo);
            else
                onHitScenery(input, hitInfo);

            mode = Mode.HIT;

            shakeStartTime = Time.time;
            shakeLength = Random.Range(GlobalConfig.get.arrowHitShakeLengthMin, GlobalConfig.get.arrowHitShakeLengthMax);

            hitHardSurface = (collision.gameObject.tag == "Wood" || collision.gameObject.tag == "Stone");
            transformToShake.localEulerAngles = Vector3.zero;
        }
    }
}
