/*
 * Time limit rule used both to lose when the clock runs out and, through the inspector flag, as a
 * survive-until-time win condition. Elapsed time is counted by RulesManager.Update, which lowers
 * Stats.remainingTime from the maxTime written here. It is the only shown rule that enables score
 * recording.
 */
using System;
using Gameplay.States;
using UnityEngine;

namespace Gameplay.Rules
{
	[Serializable]
	public class OutOfTimeRule : Rule
	{
		public float time = 5f;
		/// <summary>
		/// Changes only the tutorial wording ("Survive for" instead of "You have").
		/// </summary>
		public bool hackyWayToDetermineIfItsWinningRule;
	    public override int displayPriority { get { return 1; } }

		private float startTime;

		public override void Initialize(Stats stats){
			// RulesManager.Update derives remaining time from maxTime, so maxTime must be set
			// here.
			stats.maxTime = time;
			stats.remainingTime = time;
		}

		public override bool CheckRule(Stats stats){
			return stats.remainingTime <= 0;
		}

		public override void ApplyStatsToConnector(Stats stats, GameplayStateConnector connector){
			// Sends the raw seconds left to the HUD each time rules are applied.
			connector.ShowTimer (stats.remainingTime);
		}

	    public override bool AllowsScoring()
	    {
	        return true;
	    }

	    public override bool ShowsPoints()
	    {
	        return false;
	    }

	    public override string GetTutorialDescription()
	    {
	        string start = hackyWayToDetermineIfItsWinningRule ? "Survive for <b>" : "You have <b>";
	        // Values under 61 are shown in seconds only, so 60.5 reads as 61 seconds.
	        if (time < 61)
	        {
	            return start + Mathf.CeilToInt(time) + "</b> seconds";
	        }
	        else
	        {
	            // Example: 90 gives 90/60 = 1 minute and 90%60 = 30 seconds.
	            return start + Mathf.CeilToInt(time)/60 + "</b> minutes and <b>" + Mathf.CeilToInt(time)%60 + "</b> seconds";
	        }
	    }

	    public override string GetLoseDescription()
	    {
	        return "OUT OF TIME";
	    }
    }
}
