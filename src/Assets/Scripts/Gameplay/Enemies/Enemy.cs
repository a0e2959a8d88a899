/*
 * Drives a shootable target: it tracks hit points, delegates motion to a shared EnemyMovement
 * instance each physics step, scores hits by distance from a best-target point, and on death can
 * turn into a physics body knocked away from the camera. Subclasses hook in through OnSpawn,
 * OnHit, OnPathEnd and ApplyCurrentSpeed. Dispose destroys the object and decrements the rules
 * manager's remainingTargets counter.
 */
using Common.Managers;
using Common.Utils;
using Gameplay.Enemies.Movements;
using Gameplay.Rules;
using UnityEngine;

namespace Gameplay.Enemies
{
	public class Enemy : MonoBehaviour
	{
		public uint maxHp = 1;

		private uint hp;

		public Transform bestTargetTransform;

		private float boundingSphereRadius = 1;

		public bool lookAtCameraBack;

		/// <summary>
		/// Shared instance from MovementsManager that serves many enemies and keeps per-enemy state
		/// keyed by this Enemy; null once the movement has been stopped.
		/// </summary>
		private Movements.EnemyMovement movement;
		public bool addRigidbodyOnDeath;
		public bool forbiddenToShoot;

		private void OnEnable()
		{
			// HP is restored before OnSpawn runs, so subclasses see a full-health enemy.
			hp = maxHp;
			OnSpawn();

			boundingSphereRadius = MonoBehaviourSingleton<GlobalConfig>.get.enemyBoundingSphereRadius;

			if (lookAtCameraBack)
				transform.rotation = Quaternion.LookRotation(-Camera.main.transform.forward);
		}

		public void AssignAndInitializeMovement(Movements.EnemyMovement movementInPrefab)
		{
			// The prefab is resolved to the manager's cached instance, so every enemy given the
			// same prefab uses the same movement object.
			movement = Manager.Get<MovementsManager>().GetInstantiatedMovement(movementInPrefab);
			movement.InitMovement(this);
		}

		public void GotHit(Vector3 hitPoint, Vector3 hitDir)
		{
			hp--;
			OnHit();

			// On death the movement is stopped at once, so FixedUpdate no longer moves the enemy
			// and OnPathEnd is not called for it.
			if (isDead)
			{
				if (forbiddenToShoot)
				{
					Manager.Get<RulesManager>().stats.killedForbiddenTarget = true;
				}

				if (movement != null)
				{
					movement.StopMovement(this);
					movement = null;
				}

				if (addRigidbodyOnDeath)
				{
					AddRigidbody(hitPoint, hitDir);
				}
			}
		}

		private void AddRigidbody(Vector3 hitPoint, Vector3 hitDir)
		{
			// Child colliders are destroyed and the root's own collider is kept, so the body
			// becomes a single rigid piece.
			foreach (Collider c in gameObject.GetComponentsInChildren<Collider>())
				if (c.transform != transform)
					Destroy(c);

			Rigidbody rb = gameObject.GetComponent<Rigidbody>();

			if (rb == null)
			{
				rb = gameObject.AddComponent<Rigidbody>();
			}

			GetComponent<Animator>().updateMode = AnimatorUpdateMode.Normal;
			rb.angularDrag = MonoBehaviourSingleton<GlobalConfig>.get.enemyKnockoffAngularDrag;
			rb.drag = MonoBehaviourSingleton<GlobalConfig>.get.enemyKnockoffDrag;
			rb.centerOfMass = Vector3.zero;
			// The impulse points from the camera toward the enemy and is applied at the hit point,
			// so an off-centre hit also spins the body; the random torque is a 2D vector, so its z
			// component is zero.
			Vector3 knockoffDir = (transform.position - Camera.main.transform.position).normalized;
			Vector3 knockoffForce = knockoffDir * MonoBehaviourSingleton<GlobalConfig>.get.enemyKnockoffPower;
			rb.AddForceAtPosition(knockoffForce, hitPoint, ForceMode.Impulse);
			rb.AddTorque(Random.insideUnitCircle.normalized * MonoBehaviourSingleton<GlobalConfig>.get.enemyKnockoffTorquePower, ForceMode.Impulse);
		}

		public int GetPointsForHitIn(Vector3 hitPoint)
		{
			Vector3 bestTargetCenter = bestTargetTransform != null ? bestTargetTransform.position : transform.position;

			float distanceToBestTarget = Vector3.Distance(hitPoint, bestTargetCenter);
			// Example: a hit 0.25 from the best-target point with a radius of 1 gives 0.75; if the
			// curve returned its input and bestTargetPoints were 10, the result would be ceil(7.5)
			// = 8. Hits farther out than the radius feed a negative value to the curve.
			float boundingSphereValue = 1f - distanceToBestTarget / boundingSphereRadius;

			// apply interpolation
			boundingSphereValue = MonoBehaviourSingleton<GlobalConfig>.get.bestTargetPointsCurve.Evaluate(boundingSphereValue);

			return Mathf.CeilToInt(MonoBehaviourSingleton<GlobalConfig>.get.bestTargetPoints * boundingSphereValue);
		}

		private void FixedUpdate()
		{
			if (movement != null)
			{
				movement.UpdateMovement(this);

				// HasEnded is checked right after UpdateMovement, so a movement that finishes
				// during its own update ends in the same physics step.
				if (movement.HasEnded(this))
				{
					movement.StopMovement(this);
					movement = null;
					OnPathEnd();
				}
			}
		}

		public virtual void Dispose()
		{
			Destroy(gameObject);
			Manager.Get<RulesManager>().stats.remainingTargets--;
		}

		public bool isDead => hp == 0;

		public bool isWounded => hp < maxHp;

		public virtual void ApplyCurrentSpeed(float currentSpeed) { }

		protected virtual void OnSpawn() { }

		protected virtual void OnHit() { }

		/// <summary>
		/// By default, reaching the end of a movement removes the enemy just as a normal disposal
		/// does.
		/// </summary>
		protected virtual void OnPathEnd()
		{
			Dispose();
		}
	}
}
