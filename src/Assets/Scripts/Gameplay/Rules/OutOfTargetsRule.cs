/*
 * Lose rule that ends the level when no targets remain. It sets nothing up itself and relies on
 * the remaining-target count kept in Stats by other code.
 */
using System;
using Gameplay.States;

namespace Gameplay.Rules
{
	[Serializable]
	public class OutOfTargetsRule : Rule
	{
	    public override int displayPriority
	    {
	        get { return 4; }
	    }

		/// <summary>
		/// Nothing is reset here; Stats.Clear leaves remainingTargets at 0, so the check holds
		/// until other code raises it.
		/// </summary>
		public override void Initialize(Stats stats){}

		public override bool CheckRule(Stats stats){
			return stats.remainingTargets <= 0;
		}

		public override void ApplyStatsToConnector(Stats stats, GameplayStateConnector connector){}

		public override bool AllowsScoring(){
			return false;
		}

		public override bool ShowsPoints(){
			return false;
		}

	    public override string GetTutorialDescription()
	    {
	        // An empty string gives no line in the tutorial text.
	        return string.Empty;
	    }

	    public override string GetLoseDescription()
	    {
	        return "OUT OF TARGETS";
	    }
    }
}
