/*
 * Turns a game state into an ad-context tag. The state's type picks a ContextType, and that enum's
 * name becomes the string id with underscores removed and in lowercase.
 */
using Common.Managers.States;
using Gameplay.States;

namespace Gameplay
{
    public static class AdsContext
    {
        public enum ContextType
        {
            NONE,
            CHOOSE_LEVEL,
            LOAD_SCENERY,
            DISPLAY_RULES,
            GAMEPLAY,
            FAILURE,
            FEEDBACK,
        }

        public static ContextType StateToContextType(State state)
        {
            if (state is ChooseLevelState) return ContextType.CHOOSE_LEVEL;
            if (state is LoadSceneryState) return ContextType.LOAD_SCENERY;
            if (state is DisplayRulesState) return ContextType.DISPLAY_RULES;
            if (state is GameplayState) return ContextType.GAMEPLAY;
            if (state is FailureState) return ContextType.FAILURE;
            if (state is FeedbackState) return ContextType.FEEDBACK;
            // Any other state type, or null, gives NONE.
            return ContextType.NONE;
        }

        public static string StateToStringId(State state)
        {
            return ContextTypeToStringId(StateToContextType(state));
        }

        public static string ContextTypeToStringId(ContextType contextType)
        {
            // CHOOSE_LEVEL gives chooselevel, DISPLAY_RULES gives displayrules, and NONE gives
            // none.
            return contextType.ToString().Replace("_", "").ToLowerInvariant();
        }
    }
}
