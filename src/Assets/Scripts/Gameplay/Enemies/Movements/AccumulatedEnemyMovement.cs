/*
 * Combines several movement prefabs into one movement: at Init each listed prefab is resolved
 * through MovementsManager, and every enemy that starts this movement is handed the next child
 * movement from an enumerator chosen by mode. The chosen child is stored per enemy, and every
 * later update, end check and stop call is forwarded to that child.
 */
using System.Collections.Generic;
using Common.Managers;
using Common.Utils;
using Enumerator = System.Collections.Generic.IEnumerator<Gameplay.Enemies.Movements.EnemyMovement>;

namespace Gameplay.Enemies.Movements
{
	public class AccumulatedEnemyMovement : EnemyMovement
	{
		public enum Mode
		{
			QUEUED_MOVEMENTS,
			RANDOM_MOVEMENTS,
		}

		public Mode mode;

		public List<EnemyMovement> accumulatedMovements = new List<EnemyMovement>();

		/// <summary>
		/// Shared manager instances, one for each listed prefab, so a prefab listed twice appears
		/// twice here but refers to the same object.
		/// </summary>
		private List<EnemyMovement> instantiatedAccumulatedMovements = new List<EnemyMovement>();

		/// <summary>
		/// The indexer throws if an enemy that was never started, or was already stopped, is
		/// updated or queried.
		/// </summary>
		private Dictionary<Enemy, EnemyMovement> enemyToMovement;

		private Enumerator movementsEnumerator;

		public override void Init()
		{
			// A new dictionary on each Init drops any enemies registered before it.
			enemyToMovement = new Dictionary<Enemy, EnemyMovement>();
			PrepareMovements();
			PrepareEnumerator();
		}

		private void PrepareMovements()
		{
			var manager = Manager.Get<MovementsManager>();
			foreach (var m in accumulatedMovements)
			{
				instantiatedAccumulatedMovements.Add(manager.GetInstantiatedMovement(m));
			}
		}

		private void PrepareEnumerator()
		{
			if (mode == Mode.QUEUED_MOVEMENTS)
			{
				movementsEnumerator = Enumerators.Loop(instantiatedAccumulatedMovements);
			}
			else if (mode == Mode.RANDOM_MOVEMENTS)
			{
				movementsEnumerator = Enumerators.RandomButNotPrevious(instantiatedAccumulatedMovements);
			}
		}

		public override void InitMovement(Enemy enemy)
		{
			// Each call advances the enumerator, so consecutive enemies receive different children
			// according to mode.
			movementsEnumerator.MoveNext();
			var movement = movementsEnumerator.Current;
			enemyToMovement[enemy] = movement;
			movement.InitMovement(enemy);
		}

		public override void UpdateMovement(Enemy enemy)
		{
			enemyToMovement[enemy].UpdateMovement(enemy);
		}

		public override bool HasEnded(Enemy enemy)
		{
			return enemyToMovement[enemy].HasEnded(enemy);
		}

		public override void StopMovement(Enemy enemy)
		{
			enemyToMovement[enemy].StopMovement(enemy);
			// The child is stopped before the entry is removed, because the lookup needs the
			// entry.
			enemyToMovement.Remove(enemy);
		}
	}
}
