/*
 * Eases an enemy along its path and ends the movement once the agent reports stopped, because
 * stopAtEnd makes the agent halt at the path's end.
 */
using Common.Utils;
using UnityEngine;

namespace Gameplay.Enemies.Movements
{
	public class ShowEaseHideEnemyMovement : EaseBetweenPointsEnemyMovement
	{
		public override void InitMovement(Enemy enemy)
		{
            base.InitMovement(enemy);

            EasedPathAgent agent;
            if (enemyAgents.TryGetValue(enemy, out agent))
            {
                agent.stopAtEnd = true;
            } 
		}

		public override void UpdateMovement(Enemy enemy) 
		{
            base.UpdateMovement(enemy);

            EasedPathAgent agent;
            if (enemyAgents.TryGetValue(enemy, out agent))
            {
                if (agent.stopped)
                {
                    // StopMovement removes the agent, so the HasEnded check that Enemy makes next
                    // in the same step returns true; its own StopMovement call that follows does
                    // nothing.
                    StopMovement(enemy);
                }
            }
		}
	}
}
