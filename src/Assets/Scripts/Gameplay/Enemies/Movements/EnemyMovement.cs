/*
 * Defines the contract that Enemy and MovementsManager use: Init runs once per shared instance,
 * and then per enemy InitMovement, UpdateMovement on each physics step, HasEnded, and
 * StopMovement.
 */
using UnityEngine;

namespace Gameplay.Enemies.Movements
{
	public abstract class EnemyMovement : MonoBehaviour
	{
		public abstract void Init();

		public abstract void InitMovement(Enemy enemy);

		public abstract void UpdateMovement(Enemy enemy);

		public abstract void StopMovement(Enemy enemy);

		public abstract bool HasEnded(Enemy enemy);
	}
}
