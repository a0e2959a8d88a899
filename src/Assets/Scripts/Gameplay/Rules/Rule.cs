/*
 * Base for every level win and lose rule. A rule writes its starting values into a shared Stats
 * object, tests that object for its condition, pushes its values to the gameplay HUD, and supplies
 * its tutorial and failure text.
 */
using Gameplay.States;
using UnityEngine;

namespace Gameplay.Rules
{
    public abstract class Rule
    {
        public abstract int displayPriority { get; }
        protected Stats stats;
        public abstract void Initialize(Stats stats);
        public abstract bool CheckRule(Stats stats);
        public abstract void ApplyStatsToConnector(Stats stats, GameplayStateConnector connector);
        public abstract bool AllowsScoring();
        public abstract bool ShowsPoints();
        public abstract string GetTutorialDescription();
        public abstract string GetLoseDescription();

        public string GetPathToIcon()
        {
            // Built from the runtime class name, so OutOfAmmoRule yields "Rules/OutOfAmmoRule",
            // and renaming a rule class changes the path.
            return "Rules/" + GetType().Name;
        }
    }
}
