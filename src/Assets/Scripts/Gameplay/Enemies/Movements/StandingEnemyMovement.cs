/*
 * Places an enemy at the first point of the next world path and turns it to face the second point
 * if the path has one. The enemy then stays put, and the movement counts as ended only after
 * StopMovement has removed the enemy's entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay.Enemies.Movements
{
	public class StandingEnemyMovement : PathsEnemyMovement
	{
		private Dictionary<Enemy, Path> enemyInfos = new Dictionary<Enemy, Path>();

		public override void InitMovement(Enemy enemy)
		{
			if (enemyInfos.ContainsKey(enemy))
			{
				Debug.LogWarning("Something's wrong. Enemy " + enemy.gameObject.name + " has already been registered in " + gameObject.name);
				return;
			}

			Path path = GetNextPath();
			// Path points are already world ground positions from the base class's Init.
			enemy.transform.position = path.points[0];
			if (path.points.Count > 1)
				enemy.transform.rotation = Quaternion.LookRotation(path.points[1] - enemy.transform.position);

			enemyInfos[enemy] = path;
		}

		public override void UpdateMovement(Enemy enemy) { }

		public override bool HasEnded(Enemy enemy)
		{
			return !enemyInfos.ContainsKey(enemy);
		}

		public override void StopMovement(Enemy enemy)
		{
			enemyInfos.Remove(enemy);
		}
	}
}
