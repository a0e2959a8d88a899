/*
 * Base for movements that hand out whole paths: Init converts every authored path from this
 * object's local space to ground positions in world space once, then builds an enumerator over
 * those world paths according to mode. Subclasses call GetNextPath for each enemy they start.
 */
using Common.Utils;
using System.Collections.Generic;
using UnityEngine;
using Enumerator = System.Collections.Generic.IEnumerator<Gameplay.Enemies.Movements.Path>;

namespace Gameplay.Enemies.Movements
{
	public abstract class PathsEnemyMovement : EnemyMovement
	{
		public enum Mode
		{
			QUEUED_PATHS,
			RANDOM_PATHS,
		}

		public Mode mode;

		public List<Path> paths = new List<Path>() { new Path() };

		/// <summary>
		/// World-space copies, computed once, so later moves of this object do not shift these
		/// paths.
		/// </summary>
		private List<Path> worldPaths = new List<Path>();

		private Enumerator pathsEnumerator;

		public override void Init()
		{
			CalculateWorldCoords();
			PrepareEnumerator();
		}

		private void CalculateWorldCoords()
		{
			foreach (Path p in paths)
			{
				var p2 = new Path();
				// A new Path starts with an origin point, which has to be removed before the
				// converted points are added.
				p2.points.Clear();
				for (int i = 0; i < p.points.Count; i++)
				{
					p2.points.Add(LocalToWorldGroundPos(p.points[i]));
				}
				worldPaths.Add(p2);
			}
		}

		private Vector3 LocalToWorldGroundPos(Vector3 localPoint)
		{
			Vector3 newWorldPos = transform.TransformPoint(localPoint);
			// The point is passed through PhysicsUtils.FindGroundAtPos after being transformed, so
			// the authored height may be changed by that lookup.
			return PhysicsUtils.FindGroundAtPos(newWorldPos);
		}

		private void PrepareEnumerator()
		{
			if (mode == Mode.QUEUED_PATHS)
			{
				pathsEnumerator = Enumerators.Loop(worldPaths);
			}
			else if (mode == Mode.RANDOM_PATHS)
			{
				pathsEnumerator = Enumerators.RandomButNotPrevious(worldPaths);
			}
		}

		protected Path GetNextPath()
		{
			// Each call advances the shared enumerator, so enemies that start one after another
			// take successive paths.
			pathsEnumerator.MoveNext();
			return pathsEnumerator.Current;
		}
	}
}
