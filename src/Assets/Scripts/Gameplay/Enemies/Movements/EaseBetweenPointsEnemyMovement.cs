/*
 * Moves each enemy along a path by attaching an EasedPathAgent component that carries the
 * movement's speed and ease type and the next path from the base class. The agent moves the enemy
 * on its own, so UpdateMovement does nothing here, and the movement counts as ended only after
 * StopMovement has removed the agent.
 */
using Common.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay.Enemies.Movements
{
	public class EaseBetweenPointsEnemyMovement : PathsEnemyMovement
	{
		public EaseType easeType;
		public float speed = 1;

		protected Dictionary<Enemy, EasedPathAgent> enemyAgents = new Dictionary<Enemy, EasedPathAgent>();

		public override void InitMovement(Enemy enemy)
		{
			// A second registration is logged and ignored, so the first agent stays and no second
			// agent is added.
			if (enemyAgents.ContainsKey(enemy))
			{
				Debug.LogWarning("Something's wrong. Enemy " + enemy.gameObject.name + " has already been registered in " + gameObject.name);
				return;
			}

			var agent = enemy.gameObject.AddComponent<EasedPathAgent>();
            agent.speed = speed;
            agent.easeType = easeType;
			agent.AssignPath(GetNextPath());

			enemyAgents[enemy] = agent;
		}

		public override void UpdateMovement(Enemy enemy) { }

		public override bool HasEnded(Enemy enemy)
		{
			// This movement never ends on its own; it ends only once StopMovement has been called,
			// for example on death or from a subclass.
			return !enemyAgents.ContainsKey(enemy);
		}

		public override void StopMovement(Enemy enemy)
		{
			EasedPathAgent agent;
			if (enemyAgents.TryGetValue(enemy, out agent))
			{
				// Only the agent component is destroyed; the enemy stays where it is.
				Destroy(agent);
				enemyAgents.Remove(enemy);
			}
		}
    }
}
