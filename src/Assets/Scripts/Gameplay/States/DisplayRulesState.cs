/*
 * Screen that shows a level's number and rules before play. It reads the level from its start
 * parameter, fills the connector with the win and lose rules and whether wind is present, wires
 * the sound, achievements and start buttons, and may show an interstitial ad. Pressing start pops
 * this state, returning to whatever lies beneath it on the stack.
 */
using Common.Managers;
using Common.Managers.Audio;
using Common.Managers.States;
using Common.Managers.States.UI;
using Gameplay.Audio;
using Gameplay.Rules;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Gameplay.States
{
    public class DisplayRulesStateStartParameter : StartParameter
    {
        /// <summary>
        /// The level whose rules are displayed.
        /// </summary>
        public LevelConfig levelConfig;
    }

    public class DisplayRulesState : UIConnectedState<DisplayRulesStateConnector>
    {
        public Sound onStartSoundConfig;

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);
			connector.onStartButtonClicked = OnStart;
            connector.onSoundOnOffButtonClicked = Manager.Get<MixersManager>().SwapMainMute;
            connector.onAchievementsButtonClicked = Social.ShowAchievementsUI;
            // The parameter must be a DisplayRulesStateStartParameter; the as-cast gives null for
            // any other type and the next line then throws.
            var config = (parameter as DisplayRulesStateStartParameter);

            connector.SetLevel(config.levelConfig.levelNo);

            // Any non-zero wind, positive or negative, is passed as true.
            connector.FillWithRules(config.levelConfig.GetWinRules(), config.levelConfig.GetLoseRules(), config.levelConfig.wind != 0);

            onStartSoundConfig.Play();

            // The ad manager is called only when the model manager says an ad is due for this
            // state.
            if (Manager.Get<ModelManager>().HasToShowAdForState(this))
            {
                Manager.Get<HeyzapManagerV2>().ShowInterstitialAd(AdsContext.StateToStringId(this));
            }
        }

        void OnStart()
        {
            // Popping rather than setting a state, so this screen must have been pushed over
            // another.
            Manager.Get<StateMachineManager>().PopState();
        }
    }
}
