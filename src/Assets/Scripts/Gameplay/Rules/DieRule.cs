/*
 * Lose rule that ends the level once hit points reach zero. It never enables scoring or the points
 * display, and has display priority 2.
 */
using System;
using Gameplay.States;

namespace Gameplay.Rules
{
	[Serializable]
	public class DieRule : Rule
	{
	    public override int displayPriority
	    {
	        get { return 2; }
	    }

		public override void Initialize(Stats stats){
			// Starting at 1 HP means a single point of damage is enough to lose.
			stats.hp = 1;
		}

		public override bool CheckRule(Stats stats){
			return stats.hp <= 0;
		}

		/// <summary>
		/// Nothing to show on the HUD for this rule.
		/// </summary>
		public override void ApplyStatsToConnector(Stats stats, GameplayStateConnector connector){}

		public override bool AllowsScoring(){
			return false;
		}

		public override bool ShowsPoints(){
			return false;
		}

	    public override string GetTutorialDescription()
	    {
	        return "Don't get killed!";
	    }

	    public override string GetLoseDescription()
	    {
	        return "YOU DIED";
	    }
    }
}
