/*
 * Spawns enemies over time and can remove them. Adding a configuration raises RulesManager's
 * remaining-target count by the full count at once, then starts a coroutine that instantiates that
 * many random enemies, each with a random movement. Clear stops those coroutines and destroys the
 * tracked enemies still alive.
 */
using System.Collections;
using System.Collections.Generic;
using Common.Managers;
using Gameplay.Rules;
using UnityEngine;

namespace Gameplay.Enemies
{
	public class EnemiesSpawnersManager : Manager
	{
		private List<GameObject> spawnedEnemies = new List<GameObject>();

		public void AddSpawnConfiguration(EnemiesSpawnConfiguration configuration)
		{
			Get<RulesManager>().stats.remainingTargets += configuration.count;
			StartCoroutine(Spawn(configuration));
		}

		private IEnumerator Spawn(EnemiesSpawnConfiguration configuration)
		{
			for (int i = 0; i < configuration.count; i++)
			{
				// There is no wait before the first enemy, so count 3 with interval 2 spawns at 0,
				// 2 and 4 seconds.
				if (i > 0)
					yield return new WaitForSeconds(configuration.spawnInterval);

				Enemy enemy = Instantiate(configuration.GetRandomEnemy());
				spawnedEnemies.Add(enemy.gameObject);
				enemy.AssignAndInitializeMovement(configuration.GetRandomMovement());
			}
		}

		public void Clear()
		{
			StopAllCoroutines();

			foreach (GameObject enemy in spawnedEnemies)
			{
				if (enemy != null)
					Destroy(enemy);
			}

			spawnedEnemies.Clear();
		}
	}
}
