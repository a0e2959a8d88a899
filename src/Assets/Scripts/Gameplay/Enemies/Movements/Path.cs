/*
 * A serializable list of points that starts with a single point at the origin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay.Enemies.Movements
{
	[Serializable]
	public class Path
	{
		public List<Vector3> points = new List<Vector3> { Vector3.zero };
	}
}
