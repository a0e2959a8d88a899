/*
 * Adds animation and sound to an enemy: movement speed drives the animator, a hit plays the
 * wounded state or the death sound with a die animation, and reaching the end of a path plays the
 * die animation as well. In both cases Dispose is delayed by dieAnimDuration, so the base removal
 * and the target count update wait until the animation has played.
 */
using Common.Managers;
using Common.Managers.Audio;
using System.Collections;
using UnityEngine;

namespace Gameplay.Enemies
{
	public class OrganicEnemy : Enemy
	{
		[Header("Organic enemies config")]
		public float dieAnimDuration = 3;
		public float speed = 1, woundedSpeed = 1;
		public float maxAnimationSpeed = 1;
		public Sound onDieSound;
		private Animator animator;

		/// <summary>
		/// Speeds at or below this threshold count as standing still.
		/// </summary>
		const float MOVING_SPEED = 1;
		private const float DIE_SOUND_PITCH_RANDOMIZATION = 0.1f;

		private void Awake()
		{
			animator = gameObject.GetComponentInChildren<Animator>();
			// Pitch randomization is set on the sound when the object wakes, before any death
			// sound plays.
			onDieSound.randomizePitch = DIE_SOUND_PITCH_RANDOMIZATION;
		}


		public override void ApplyCurrentSpeed(float currentSpeed)
		{
			bool isMoving = currentSpeed > MOVING_SPEED;
			animator.SetBool("Moving", isMoving);
			if (isMoving)
			{
				// Example: with speed 2, maxAnimationSpeed 1.5 and currentSpeed 3, the animator
				// runs at 3 / 2 * 1.5 = 2.25.
				float factor = currentSpeed / speed;
				animator.speed = factor * maxAnimationSpeed;
			}
			else
			{
				animator.speed = 1;
			}
		}

		protected override void OnSpawn()
		{
			base.OnSpawn();
		}

		protected override void OnHit()
		{
			base.OnHit();

			if (isDead)
			{
                // OnHit runs from GotHit before the base death handling, so the sound and the
                // coroutine start before the movement is stopped and before any rigidbody is
                // added.
                onDieSound.Play(transform);
				StartCoroutine(DieAndDisappear());
			}
			else
			{
				animator.SetBool("Wounded", true);
			}
		}

		protected override void OnPathEnd()
		{
			// Replaces the immediate Dispose of the base class, so the enemy plays its die
			// animation before it is removed.
			StartCoroutine(DieAndDisappear());
		}

		private IEnumerator DieAndDisappear()
		{
			animator.SetTrigger("Die");
			yield return new WaitForSeconds(dieAnimDuration);
			Dispose();
		}

		public void StartAttack()
		{
			animator.SetTrigger("Attack");
		}
	}
}
