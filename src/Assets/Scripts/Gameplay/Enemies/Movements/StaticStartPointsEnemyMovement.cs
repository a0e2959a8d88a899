/*
 * Places each enemy at the next start point, converted from local space to ground, and leaves it
 * there. HasEnded always returns false, so an enemy on this movement stays until its death stops
 * the movement.
 */
using System.Collections.Generic;
using UnityEngine;
using Enumerator = System.Collections.Generic.IEnumerator<UnityEngine.Vector3>;

namespace Gameplay.Enemies.Movements
{
	public class StaticStartPointsEnemyMovement : EnemyMovement
	{
		public enum Mode
		{
			QUEUED_START_POINTS,
			RANDOM_START_POINTS,
		}

		public Mode mode;

		public List<Vector3> startPoints = new List<Vector3>();

		private Enumerator pointsEnumerator;

		public override void Init()
		{
			if (mode == Mode.QUEUED_START_POINTS)
			{
				pointsEnumerator = Common.Utils.Enumerators.Loop(startPoints);
			}
			else if (mode == Mode.RANDOM_START_POINTS)
			{
				pointsEnumerator = Common.Utils.Enumerators.RandomButNotPrevious(startPoints);
			}
		}

		public override void InitMovement(Enemy enemy)
		{
			enemy.transform.position = GetNextStartPos();
		}

		private Vector3 GetNextStartPos()
		{
			// The enumerator is advanced on each placement, so successive enemies get start points
			// according to mode.
			pointsEnumerator.MoveNext();
			return LocalToWorldGroundPos(pointsEnumerator.Current);
		}

		private Vector3 LocalToWorldGroundPos(Vector3 localPoint)
		{
			Vector3 newWorldPos = transform.TransformPoint(localPoint);
			return PhysicsUtils.FindGroundAtPos(newWorldPos);
		}

		public override void UpdateMovement(Enemy enemy) { }

		public override bool HasEnded(Enemy enemy)
		{
			return false;
		}

		public override void StopMovement(Enemy enemy) { }
	}
}
