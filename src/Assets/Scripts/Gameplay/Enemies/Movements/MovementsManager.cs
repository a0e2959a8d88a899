/*
 * Keeps one instantiated copy of each movement prefab, creates it lazily on first request, calls
 * its Init and parents it under the player transform. InitializeWith must be called before
 * movements are requested so that the parent is set, and Clear destroys every cached copy.
 */
using System.Collections.Generic;
using Common.Managers;
using UnityEngine;

namespace Gameplay.Enemies.Movements
{
	public class MovementsManager : Manager
	{
		/// <summary>
		/// Maps each prefab to its instance, which makes the prefab reference the cache key.
		/// </summary>
		private Dictionary<EnemyMovement, EnemyMovement> enemyMovements;

		private Transform playerTransform;

		public override void Init()
		{
			enemyMovements = new Dictionary<EnemyMovement, EnemyMovement>();
		}

		public void InitializeWith(Transform playerTransform)
		{
			this.playerTransform = playerTransform;
		}

		public void Clear()
		{
			foreach (EnemyMovement m in enemyMovements.Values)
			{
				Destroy(m.gameObject);
			}

			enemyMovements.Clear();
		}

		public EnemyMovement GetInstantiatedMovement(EnemyMovement movementInPrefab)
		{
			EnemyMovement movement;
			if (enemyMovements.TryGetValue(movementInPrefab, out movement))
				return movement;

			InstantiateMovement(movementInPrefab);
			// InstantiateMovement always stores an entry for this key, so this lookup succeeds.
			return enemyMovements[movementInPrefab];
		}

		private void InstantiateMovement(EnemyMovement movementInPrefab)
		{
			GameObject movementGo = GameObject.Instantiate(movementInPrefab.gameObject);
			// With worldPositionStays set to false, the prefab's local offset is kept relative to
			// the player, and the local points in movements are resolved from there.
			movementGo.transform.SetParent(playerTransform, false);
			EnemyMovement movement = movementGo.GetComponent<EnemyMovement>();
			// Init runs after parenting, so world-space points computed in Init reflect the
			// player's transform at that moment.
			movement.Init();
			enemyMovements[movementInPrefab] = movement;
		}
	}
}
