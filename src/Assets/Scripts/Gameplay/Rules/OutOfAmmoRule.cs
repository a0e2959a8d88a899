/*
 * Lose rule that limits the player to a fixed number of arrows and ends the level when none
 * remain. It pushes the remaining and maximum counts to the HUD every time rules are applied.
 */
using System;
using Gameplay.States;

namespace Gameplay.Rules
{
    [Serializable]
    public class OutOfAmmoRule : Rule
    {
        /// <summary>
        /// Stored unsigned so the inspector value cannot be negative, then cast to int for Stats.
        /// </summary>
        public uint ammo = 5;

        public override int displayPriority { get { return 1; } }

        public override void Initialize(Stats stats)
        {
            // Remaining and maximum start equal, so the HUD shows a full count, for example 5 of
            // 5.
            stats.remainingAmmo = stats.maxAmmo = (int) ammo;
        }

        public override bool CheckRule(Stats stats)
        {
            // Uses <= rather than == so an extra decrement below zero still counts as out of ammo.
            return stats.remainingAmmo <= 0;
        }

        public override void ApplyStatsToConnector(Stats stats, GameplayStateConnector connector)
        {
            connector.ShowAmmo(stats.remainingAmmo, stats.maxAmmo);
        }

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
            // With the default 5 this reads "You have <b>5</b> arrows", bold in rich text.
            return "You have <b>" + ammo + "</b> arrows";
        }

        public override string GetLoseDescription()
        {
            return "OUT OF AMMO";
        }
    }
}
