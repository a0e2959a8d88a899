/*
 * Mutable per-level counters shared by all active rules, reset by Clear and then set by each
 * rule's Initialize.
 */
namespace Gameplay.Rules
{
	public class Stats
	{
		public float maxTime;
		public float remainingTime;
		public int remainingAmmo;
		public int maxAmmo;
		public int points;
		public int targetPoints;
		public int kills;
		public int targetKills;
		public int hp;
		public int remainingTargets;
	    public bool killedForbiddenTarget;

		public float passedTime{
			get{
				// Example: maxTime 30 and remainingTime 22 give 8 seconds passed.
				return maxTime - remainingTime;
			}
		}

		public void Clear(){
			// Limits start at the largest value, so a time, ammo, points, kills or HP condition
			// never triggers unless a rule sets it.
			maxTime = remainingTime = float.MaxValue;
			remainingAmmo = maxAmmo = int.MaxValue;
			points = 0;
			targetPoints = int.MaxValue;
			kills = 0;
			targetKills =int.MaxValue;
			hp = int.MaxValue;
			// Starts at 0, unlike the limits above it.
			remainingTargets = 0;
			killedForbiddenTarget = false;
		}
	}
}
