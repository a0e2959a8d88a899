/*
 * Puts each enemy at the next start point, converted from local space to ground, keeps it there
 * for a random time, and then reports the movement as ended. Hide times are stored per enemy, so
 * one instance can serve many enemies at once.
 */
using Common.Utils;
using System.Collections.Generic;
using UnityEngine;
using Enumerator = System.Collections.Generic.IEnumerator<UnityEngine.Vector3>;

namespace Gameplay.Enemies.Movements
{
	public class ShowHidePointsEnemyMovement : EnemyMovement
	{
		public enum Mode
		{
			QUEUED_START_POINTS,
			RANDOM_START_POINTS,
		}

		public Mode mode;

		public List<Vector3> startPoints = new List<Vector3>();

		/// <summary>
		/// Range for a random visible time in seconds; with both set to 2 every enemy stays exactly
		/// 2 seconds.
		/// </summary>
		public float visibleDurationFrom = 2;

		public float visibleDurationTo = 2;

		public bool lookInDirectionOfCamera = true;

		private Enumerator pointsEnumerator;

		private Dictionary<Enemy, float> enemiesHideTime = new Dictionary<Enemy, float>();

		public override void Init()
		{
			if (mode == Mode.QUEUED_START_POINTS)
			{
				pointsEnumerator = Enumerators.Loop(startPoints);
			}
			else if (mode == Mode.RANDOM_START_POINTS)
			{
				pointsEnumerator = Enumerators.RandomButNotPrevious(startPoints);
			}
		}

		public override void InitMovement(Enemy enemy)
		{
			enemy.transform.position = GetNextStartPos();
			// Example: at Time.time 10 with a range of 2 to 4, the enemy is reported ended at some
			// point between 12 and 14.
			enemiesHideTime[enemy] = Time.time + Random.Range(visibleDurationFrom, visibleDurationTo);
		}

		private Vector3 GetNextStartPos()
		{
			pointsEnumerator.MoveNext();
			// Points are converted when an enemy is placed, so they follow this object's current
			// transform and not a transform cached at Init.
			return LocalToWorldGroundPos(pointsEnumerator.Current);
		}

		private Vector3 LocalToWorldGroundPos(Vector3 localPoint)
		{
			Vector3 newWorldPos = transform.TransformPoint(localPoint);
			return PhysicsUtils.FindGroundAtPos(newWorldPos);
		}

		public override void UpdateMovement(Enemy enemy)
		{

		}

		public override bool HasEnded(Enemy enemy)
		{
			float hideTime;
			// An enemy with no stored hide time counts as ended, including one that was never
			// started.
			return !enemiesHideTime.TryGetValue(enemy, out hideTime) || Time.time > hideTime;
		}

		public override void StopMovement(Enemy enemy)
		{
			if (enemiesHideTime.ContainsKey(enemy))
			{
				enemiesHideTime.Remove(enemy);
			}
		}
	}
}
