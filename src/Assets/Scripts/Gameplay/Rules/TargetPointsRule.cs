/*
 * Win rule met once accumulated points reach the configured total. It is the only shown rule whose
 * ShowsPoints returns true, which turns on RulesManager's points display.
 */
using System;
using Gameplay.States;
using UnityEngine;

namespace Gameplay.Rules
{
	[Serializable]
	public class TargetPointsRule : Rule
	{
		public int targetPoints = 1;
        public override int displayPriority { get { return 0; } }

		public override void Initialize(Stats stats){
			// Only the goal is set; points were zeroed by Stats.Clear.
			stats.targetPoints = targetPoints; 
		}

		public override bool CheckRule(Stats stats){
			// Uses >=, so overshooting the goal still wins.
			return stats.points >= stats.targetPoints;
		}

		public override void ApplyStatsToConnector(Stats stats, GameplayStateConnector connector){
			// Example: 40 points with a goal of 100 sends (40, 100).
			connector.ShowPoints (stats.points, stats.targetPoints);
		}

		public override bool AllowsScoring(){
			return false;
		}

		public override bool ShowsPoints(){
			return true;
		}

	    public override string GetTutorialDescription()
	    {
	        return "Get <b>" + targetPoints + "</b> points. Aim for the heart!";
	    }

	    public override string GetLoseDescription()
	    {
	        // A win rule, so RulesManager.GetLoseDescription never asks it for text.
	        return string.Empty;
	    }
    }
}
