/*
 * Inspector-editable choice of one lose rule per level. An instance of every lose rule is kept so
 * each can be configured, and ruleType picks which one GetRule returns.
 */
using System;

namespace Gameplay.Rules
{
    [Serializable]
    public class SerializedLevelLoseRule
    {
        public OutOfTimeRule outOfTimeRule = new OutOfTimeRule();
        public OutOfAmmoRule outOfAmmoRule = new OutOfAmmoRule();
        public DieRule dieRule = new DieRule();
        public ForbiddenTargetKilledRule forbiddenTargetKilledRule = new ForbiddenTargetKilledRule();
        /// <summary>
        /// Unity stores enums by their numeric value, so reordering LoseRuleType would change the
        /// rule saved levels load.
        /// </summary>
        public LoseRuleType ruleType = LoseRuleType.OUT_OF_AMMO;

        public Rule GetRule()
        {
            switch (ruleType)
            {
                case LoseRuleType.OUT_OF_TIME:
                    return outOfTimeRule;
                case LoseRuleType.OUT_OF_AMMO:
                    return outOfAmmoRule;
                case LoseRuleType.FORBIDDEN_TARGET_KILLED:
                    return forbiddenTargetKilledRule;
                // DIE and any value outside the enum both return dieRule.
                default:
                    return dieRule;
            }
        }

        [Serializable]
        public enum LoseRuleType
        {
            OUT_OF_TIME, OUT_OF_AMMO, DIE, FORBIDDEN_TARGET_KILLED
        }
    }
}
