/*
 * Lose rule that ends the level once a forbidden target has been killed. Its check only reads a
 * flag that other code sets, and it never scores or shows points.
 */
using System;
using Gameplay.States;

namespace Gameplay.Rules
{
    [Serializable]
    public class ForbiddenTargetKilledRule : Rule
    {
        public override int displayPriority
        {
            get { return 3; }
        }

        public override void Initialize(Stats stats)
        {
            // Resets the flag so a kill from an earlier level cannot end this one at once.
            stats.killedForbiddenTarget = false;
        }

        public override bool CheckRule(Stats stats)
        {
            // Holds as soon as the flag is true; how many forbidden kills happened does not
            // matter.
            return stats.killedForbiddenTarget;
        }

        /// <summary>
        /// No HUD element belongs to this rule.
        /// </summary>
        public override void ApplyStatsToConnector(Stats stats, GameplayStateConnector connector) {}

        public override bool AllowsScoring()
        {
            return false;
        }

        public override bool ShowsPoints()
        {
            return false;
        }

        public override string GetTutorialDescription()
        {
            return "Don't hit your yellow allies!";
        }

        public override string GetLoseDescription()
        {
            return "YOU HIT AN ALLY";
        }
    }
}
