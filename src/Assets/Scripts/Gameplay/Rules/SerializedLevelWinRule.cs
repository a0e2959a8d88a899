/*
 * Inspector-editable choice of one win rule per level: ruleType picks among a points, kills or
 * time rule, each configured separately.
 */
using System;

namespace Gameplay.Rules
{
	[Serializable]
	public class SerializedLevelWinRule
	{
		public TargetPointsRule pointsRule = new TargetPointsRule();
		public TargetKillsRule killsRule = new TargetKillsRule();
		public OutOfTimeRule outOfTimeRule = new OutOfTimeRule();
		public WinRuleType ruleType = WinRuleType.TARGET_KILLS;

		public Rule GetRule(){
			switch (ruleType) {
			case WinRuleType.TARGET_POINTS:
				return pointsRule;
			case WinRuleType.TARGET_KILLS:
				return killsRule;
			case WinRuleType.OUT_OF_TIME:
				return outOfTimeRule;
			}

			// Values outside the enum fall back to the time rule.
			return outOfTimeRule;
		}

		[Serializable]
		public enum WinRuleType {
			TARGET_POINTS, TARGET_KILLS, OUT_OF_TIME
		}
	}
}
