/*
 * Win rule met once the kill count reaches the configured number. It shows kills against the
 * target on the HUD.
 */
using System;
using Gameplay.States;
using UnityEngine;

namespace Gameplay.Rules
{
	[Serializable]
	public class TargetKillsRule : Rule
	{
		public int targetKills = 1;
        public override int displayPriority { get { return 0; } }

		public override void Initialize(Stats stats){
			// Only the goal is set; the kill count was zeroed by Stats.Clear.
			stats.targetKills = targetKills;
		}

		public override bool CheckRule(Stats stats){
			// Uses >=, so extra kills past the goal still count as a win.
			return stats.kills >= stats.targetKills;
		}

		public override void ApplyStatsToConnector(Stats stats, GameplayStateConnector connector){
			// Example: 3 kills with a goal of 5 sends (3, 5).
			connector.ShowKills (stats.kills, stats.targetKills);
		}

		public override bool AllowsScoring(){
			return false;
		}

		public override bool ShowsPoints(){
			return false;
		}

	    public override string GetTutorialDescription()
	    {
	        // With the default 1 this reads "Defeat <b>1</b> soldiers".
	        return "Defeat <b>" + targetKills + "</b> soldiers";
	    }

	    public override string GetLoseDescription()
	    {
	        return string.Empty;
	    }
    }
}
