/*
 * Holds the pools of enemy prefabs and movement prefabs for one spawn setup, plus a spawn count
 * and interval, and picks a random entry from either pool. AssertProperlyConfigurated should be
 * run before the random getters, because it rejects null or empty pools and unassigned slots.
 */
using Gameplay.Enemies.Movements;
using UnityEngine;

namespace Gameplay.Enemies
{
	public class EnemiesSpawnConfiguration : MonoBehaviour
	{
		public int count = 1;

		public float spawnInterval = 1f;

		public Enemy[] enemies;

		public EnemyMovement[] movements;

		/// <summary>
		/// Random.Range with int arguments excludes the upper bound, so every index from 0 to
		/// Length-1 can be picked; an empty array throws here.
		/// </summary>
		public Enemy GetRandomEnemy()
		{
			return enemies[Random.Range(0, enemies.Length)];
		}

		public EnemyMovement GetRandomMovement()
		{
			return movements[Random.Range(0, movements.Length)];
		}

		/// <summary>
		/// Throws on the first problem it finds, naming the GameObject so the broken setup can be
		/// located.
		/// </summary>
		public void AssertProperlyConfigurated()
		{
			if (enemies == null || enemies.Length == 0 || movements == null || movements.Length == 0)
			{
				throw new System.Exception(gameObject.name + " enemy configuration is missing enemies or movements!");
			}

			foreach (Enemy e in enemies)
			{
				if (e == null)
				{
					throw new System.Exception(gameObject.name + ": one of enemies in enemy configuration is not assigned!");
				}
			}

			foreach (EnemyMovement m in movements)
			{
				if (m == null)
				{
					throw new System.Exception(gameObject.name + ": one of movements in enemy configuration is not assigned!");
				}
			}
		}
	}
}
