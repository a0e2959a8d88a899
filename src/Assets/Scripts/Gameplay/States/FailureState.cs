/*
 * Runs the screen shown after a lost level. StartState binds the connector's buttons to the mute
 * toggle, restart, back to map, achievements and, for skippable levels, skip. It then shows the
 * lose description, plays the start sound, schedules an optional interstitial ad and offers a
 * cross-promo icon. UpdateState polls real time and shows that ad once. Restart and back to map
 * replace this state, while skip pushes the rewarded-ad flow above it.
 */
using Common.Crosspromo;
using Common.Managers;
using Common.Managers.Audio;
using Common.Managers.States;
using Common.Managers.States.UI;
using Gameplay.Audio;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Gameplay.States
{
    /// <summary>
    /// Filled by GameplayState.Failure with the lost level and the reason it was lost.
    /// </summary>
    public class FailureStateStartParameter : StartParameter
    {
        public LevelConfig levelConfig;
        public Gameplay.Rules.Stats stats;
        public bool rankingPlay;
        public string loseDescription;
    }

    public class FailureState : UIConnectedState<FailureStateConnector>
    {
        public GameSound gameSound;
        public Sound onStartSoundConfig;

        private FailureStateStartParameter startParameter;

        /// <summary>
        /// float.MaxValue means no ad is pending, because realtimeSinceStartup never exceeds it.
        /// </summary>
        private float showAdOn = float.MaxValue;

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);

            // The parameter must be a FailureStateStartParameter; any other type gives null here
            // and later member accesses throw.
            this.startParameter = parameter as FailureStateStartParameter;

            connector.onSoundOnOffButtonClicked = Manager.Get<MixersManager>().SwapMainMute;
            connector.onBackToMapButtonClicked = OnBackToMap;
            connector.onRestartButtonClicked = OnRestart;
            connector.onAchievementsButtonClicked = Social.ShowAchievementsUI;

            // The skip callback is only assigned for skippable levels; otherwise its button is
            // hidden.
            bool skippable = Manager.Get<LevelsManager>().IsSkippable(startParameter.levelConfig.levelNo);
            if (!skippable)
            {
                connector.skipGameObject.SetActive(false);
            }
            else
            {
                connector.skipGameObject.SetActive(true);
                connector.onSkipButtonClicked = OnSkip;
            }

            connector.SetNonRankingMode();
            
            // A null or empty description leaves the info text as it already was.
            connector.SetAdditionalInfoText(startParameter.loseDescription);
            
            // The clip is looked up on every start and assigned before Play.
            onStartSoundConfig.clip = Manager.Get<ClipsManager>().GetClipFor(gameSound);
            onStartSoundConfig.Play();
            
            // Reset on each start so an ad scheduled by an earlier visit does not fire now.
            showAdOn = float.MaxValue;
            if (Manager.Get<ModelManager>().HasToShowAdForState(this))
            {
                // Real time is used, so the one-second delay runs even when Time.timeScale is 0.
                showAdOn = Time.realtimeSinceStartup + 1;
            }
            
            Manager.Get<CrosspromoManager>().TryToShowIconAt(FindObjectOfType<Canvas>(), this, new Vector2(1,0.5f));
        }

        public override void UpdateState()
        {
            base.UpdateState();
            
            // Once the ad is shown the sentinel is restored, so it fires at most once per start.
            if (Time.realtimeSinceStartup > showAdOn)
            {
                Manager.Get<HeyzapManagerV2>().ShowInterstitialAd(AdsContext.StateToStringId(this));
                showAdOn = float.MaxValue;
            }
        }

        private void OnRestart()
        {
            StateMachineManager stateMachineManager = Manager.Get<StateMachineManager>();
            LoadSceneryStateStartParameter parameter = new LoadSceneryStateStartParameter
            {
                levelConfig = startParameter.levelConfig
            };
            // Restart goes back through the scenery loading state with the same level config,
            // reloading the level's scene.
            stateMachineManager.SetState<LoadSceneryState>(parameter);
        }

        private void OnSkip()
        {
            StateMachineManager stateMachineManager = Manager.Get<StateMachineManager>();
            PreRewardedAdStateStartParameter parameter = new PreRewardedAdStateStartParameter
            {
                levelNo = startParameter.levelConfig.levelNo
            };
            // The skip flow is pushed rather than set, so this state stays beneath it.
            stateMachineManager.PushState<PreRewardedAdState>(parameter);
        }

        private void OnBackToMap()
        {
            StateMachineManager stateMachineManager = Manager.Get<StateMachineManager>();
            stateMachineManager.SetState<ChooseLevelState>();
        }
    }
}
