/*
 * Moves its transform along a Path's points one segment at a time at constant speed, easing the
 * position within each segment and facing along it. At either end it stops if stopAtEnd is set,
 * otherwise it reverses direction. Until AssignPath runs, FixedUpdate does nothing.
 */
using Common.Utils;
using UnityEngine;

namespace Gameplay.Enemies.Movements
{
	public class EasedPathAgent : MonoBehaviour
	{
		public float speed = 1;
		public EaseType easeType;
		public bool stopAtEnd;

		public bool stopped { get; private set; }

		private Path path;
		private int pointIndex;
		private int direction;
		private float segmentTime;

		public void AssignPath(Path path)
		{
			this.path = path;
			pointIndex = 0;
			direction = 1;
			segmentTime = 0f;
			stopped = path.points.Count < 2;
			transform.position = path.points[0];
		}

		private void FixedUpdate()
		{
			if (path == null || stopped)
				return;

			Vector3 from = path.points[pointIndex];
			Vector3 to = path.points[pointIndex + direction];
			// A 4-unit segment at speed 2 lasts 2 s. A zero-length segment completes at once with
			// t of 1 and leaves the rotation unchanged.
			float duration = Vector3.Distance(from, to) / speed;
			segmentTime += Time.deltaTime;
			float t = duration > 0f ? Mathf.Clamp01(segmentTime / duration) : 1f;

			transform.position = Vector3.LerpUnclamped(from, to, Easing.Ease(easeType, 0f, 1f, t));
			if (duration > 0f)
				transform.rotation = Quaternion.LookRotation(to - from);

			if (t < 1f)
				return;

			// Leftover time carries into the next segment instead of being dropped.
			segmentTime -= duration;
			pointIndex += direction;
			int next = pointIndex + direction;
			if (next < 0 || next >= path.points.Count)
			{
				if (stopAtEnd)
					stopped = true;
				else
					direction = -direction;
			}
		}
	}
}
