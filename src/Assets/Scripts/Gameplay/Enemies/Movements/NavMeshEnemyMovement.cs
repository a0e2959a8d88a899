using System.Collections.Generic;
using Common.Utils;
using Gameplay.Rules;
using UnityEngine;

namespace Gameplay.Enemies.Movements
{
	/// <summary>
	/// Each registered enemy has a NavInfo entry, and the movement is active only while that entry
	/// exists.
	/// </summary>
	public class NavMeshEnemyMovement : PathsEnemyMovement
	{

		public float speed = 1;
		public bool disposeOnArrive;
		public bool attacking;

		private Dictionary<Enemy, NavInfo> enemyInfos = new Dictionary<Enemy, NavInfo>();

		private RulesManager rulesManager;

		public override void Init()
		{
			base.Init();
			rulesManager = Common.Managers.Manager.Get<RulesManager>();
		}

		public override void InitMovement(Enemy enemy)
		{
			// A duplicate registration is ignored, so the existing progress is kept.
			if (enemyInfos.ContainsKey(enemy))
			{
				Debug.LogWarning("Something's wrong. Enemy " + enemy.gameObject.name + " has already been registered in " + gameObject.name);
				return;
			}

			NavInfo navInfo = new NavInfo();
			navInfo.path = GetNextPath();
			// The first target is point 1, or point 0 on a single-point path. The enemy starts on
			// point 0, facing its target.
			int firstTargetPointIndex = Mathf.Min(1, navInfo.path.points.Count - 1);

			enemy.transform.position = navInfo.path.points[0];
			enemy.transform.rotation = Quaternion.LookRotation(navInfo.path.points[firstTargetPointIndex] - enemy.transform.position);

			navInfo.agent = enemy.gameObject.AddComponent<NavMeshAgent>();

			// Organic enemies use their own speed, and other enemies share this component's speed.
			navInfo.isOrganic = enemy is OrganicEnemy;

			if (navInfo.isOrganic)
			{
				navInfo.agent.speed = (enemy as OrganicEnemy).speed;
			}
			else 
			{
				navInfo.agent.speed = speed;
			}

			navInfo.targetPointIndex = firstTargetPointIndex;
			navInfo.agent.SetDestination(navInfo.path.points[firstTargetPointIndex]);
			// Without braking the agent keeps full speed through waypoints. The high acceleration
			// reaches that speed almost at once.
			navInfo.agent.autoBraking = false;
			navInfo.agent.acceleration = 1000f;
			navInfo.agent.angularSpeed = 120f;
			navInfo.agent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;

			enemyInfos[enemy] = navInfo;
		}

		public override void UpdateMovement(Enemy enemy)
		{
			NavInfo navInfo = enemyInfos[enemy];

			if (!navInfo.attacking)
			{
				UpdateMovementNotAttacking(enemy, navInfo);
			}
			else
			{
				UpdateMovementAttacking(enemy, navInfo);
			}
		}

		private void UpdateMovementNotAttacking(Enemy enemy, NavInfo navInfo) 
		{
			enemy.ApplyCurrentSpeed(navInfo.agent.velocity.magnitude);

			if (navInfo.isOrganic)
			{
				// Speed is rechecked every tick, so an organic enemy slows to woundedSpeed right
				// after its first hit.
				if (enemy.isWounded)
				{
					navInfo.agent.speed = (enemy as OrganicEnemy).woundedSpeed;
				}
				else 
				{
					navInfo.agent.speed = (enemy as OrganicEnemy).speed;
				}
			}

			// attack player
            if (attacking && disposeOnArrive && rulesManager.stats.hp > 0)
			{
				bool playerNear = Vector3.Distance(enemy.transform.position, MonoBehaviourSingleton<Gameplay.Player.Player>.get.transform.position) < MonoBehaviourSingleton<GlobalConfig>.get.attackDistance;
				bool lastPoint = navInfo.targetPointIndex == (navInfo.path.points.Count - 1);

				if (playerNear && lastPoint)
				{
					StartAttack(enemy, navInfo);
					return;
				}
			}

			Vector3 targetPoint = navInfo.path.points[navInfo.targetPointIndex];

			// A waypoint counts as reached within 1 unit, not on exact arrival.
			if (Vector3.Distance(enemy.transform.position, targetPoint) < 1.0f)
			{
				navInfo.targetPointIndex++;
				if (navInfo.targetPointIndex < navInfo.path.points.Count)
				{
                    ResetDestination(navInfo);

					// Braking turns on only on the leg to the last point, and only for looping,
					// non-attacking movements.
					bool penultimateLastPoint = navInfo.targetPointIndex == (navInfo.path.points.Count - 1);
					navInfo.agent.autoBraking = penultimateLastPoint && !disposeOnArrive && !attacking;
				}
				else
				{
					// Disposing enemies are unregistered, so HasEnded becomes true. Other enemies
					// restart from point 0.
					if (disposeOnArrive)
					{
						StopMovement(enemy);
					}
					else 
					{
						navInfo.targetPointIndex = 0;
                        ResetDestination(navInfo);
					}
				}
			}
		}

		private void ResetDestination(NavInfo navInfo) 
		{
			navInfo.agent.SetDestination(navInfo.path.points[navInfo.targetPointIndex]);
        }

		/// <summary>
		/// The start pose and time are saved before the agent is destroyed. The NavInfo stays
		/// registered, so HasEnded remains false during the attack.
		/// </summary>
		private void StartAttack(Enemy enemy, NavInfo navInfo)
		{
			if (navInfo.isOrganic)
			{
				(enemy as OrganicEnemy).StartAttack();
			}

			navInfo.attacking = true;
			navInfo.attackTime = Time.time;
			navInfo.attackPosition = navInfo.agent.transform.position;
			navInfo.attackRotation = navInfo.agent.transform.rotation;
			navInfo.targetRotation = Quaternion.LookRotation(MonoBehaviourSingleton<Gameplay.Player.Player>.get.transform.position - navInfo.agent.transform.position);

			// destroy nav agent
			Destroy(navInfo.agent);
		}

		private void UpdateMovementAttacking(Enemy enemy, NavInfo info)
		{
            // The horizontal blend runs over the curve's last key time. With the default 2 s
            // curve, linearLerp is 0.5 after 1 s, and the attack ends past 0.9, at 1.8 s.
            float currentTime = Time.time - info.attackTime;
			float yLerp = MonoBehaviourSingleton<GlobalConfig>.get.attackYCurve.Evaluate(currentTime);
			float maxTime = MonoBehaviourSingleton<GlobalConfig>.get.attackYCurve.keys[MonoBehaviourSingleton<GlobalConfig>.get.attackYCurve.length - 1].time;
			float linearLerp = currentTime / maxTime;
			// The player position is sampled every tick, so the enemy follows a moving player.
			Vector3 playerPos = MonoBehaviourSingleton<Gameplay.Player.Player>.get.transform.position;
            enemy.transform.position = new Vector3(Mathf.Lerp(info.attackPosition.x, playerPos.x, linearLerp),
                                                   Mathf.Lerp(info.attackPosition.y, playerPos.y, yLerp),
                                                   Mathf.Lerp(info.attackPosition.z, playerPos.z, linearLerp));
			enemy.transform.rotation = Quaternion.Lerp(info.attackRotation, info.targetRotation, linearLerp);

			if (linearLerp > MonoBehaviourSingleton<GlobalConfig>.get.attackEndFactor)
			{
				MonoBehaviourSingleton<Gameplay.Player.Player>.get.Die();
				StopMovement(enemy);
				enemy.Dispose();
			}
		}

		public override bool HasEnded(Enemy enemy)
		{
			return !enemyInfos.ContainsKey(enemy);
		}

		/// <summary>
		/// Does nothing for an unregistered enemy. The agent may already be destroyed by
		/// StartAttack.
		/// </summary>
		public override void StopMovement(Enemy enemy)
		{
			NavInfo navInfo;
			if (enemyInfos.TryGetValue(enemy, out navInfo))
			{
				if (navInfo.agent != null)
				{
					Destroy(navInfo.agent);
				}

				enemyInfos.Remove(enemy);
			}
		}

		/// <summary>
		/// NavInfo is a class, so changes made through local references persist in the dictionary.
		/// </summary>
		private class NavInfo
		{
			public NavMeshAgent agent;
			public Path path;
			public int targetPointIndex;
			public bool attacking;
			public float attackTime;
			public Vector3 attackPosition;
			public Quaternion attackRotation;
			public Quaternion targetRotation;
			public bool isOrganic;
		}
	}
}
