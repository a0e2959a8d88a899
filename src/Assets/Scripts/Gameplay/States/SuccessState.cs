/*
 * Level-complete screen. StartState reads a SuccessStateStartParameter, shows the elapsed time
 * only for ranking plays, plays the success sound and binds the buttons. Next level, restart and
 * back to map all pass through GoOn. GoOn may first push the RateUsState prompt and hand it the
 * chosen action as its onDone, so the navigation runs only after the prompt ends. The sound and
 * achievements buttons act at once.
 */
using Common.Managers;
using Common.Managers.Audio;
using Common.Managers.States;
using Common.Managers.States.UI;
using Gameplay.Audio;
using UnityEngine;

namespace Gameplay.States
{
    public class SuccessStateStartParameter : StartParameter
    {
        public LevelConfig levelConfig;
        public Gameplay.Rules.Stats stats;
        public bool rankingPlay;
    }

    public class SuccessState : UIConnectedState<SuccessStateConnector>
    {
        public GameSound gameSound;
        public Sound onStartSoundConfig;

        private SuccessStateStartParameter startParameter;

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);

            // A parameter of another type leaves startParameter null, and the rankingPlay read
            // below then throws.
            this.startParameter = parameter as SuccessStateStartParameter;

            connector.onNextLevelButtonClicked = () => GoOn(OnNextLevel);
            connector.onRestartButtonClicked = () => GoOn(OnRestart);
            connector.onBackToMapButtonClicked = () => GoOn(OnBackToMap);
            connector.onSoundOnOffButtonClicked = Manager.Get<MixersManager>().SwapMainMute;
            connector.onAchievementsButtonClicked = Social.ShowAchievementsUI;

            if (startParameter.rankingPlay)
            {
                // Ranking mode is set before SetPoints because SetPoints looks up a Text under the
                // points object, which must be active to be found.
                connector.SetRankingMode();
                connector.SetPoints(startParameter.stats.passedTime);
            }
            else
            {
                connector.SetNonRankingMode();
            }

            // The clip is replaced on every start with the one ClipsManager maps to gameSound. If
            // that clip is null, Play returns without sound.
            onStartSoundConfig.clip = Manager.Get<ClipsManager>().GetClipFor(gameSound);
            onStartSoundConfig.Play();
        }

        private void GoOn(RateUsStateStartParameter.OnDone action)
        {
            if (Manager.Get<ModelManager>().HasToShowRateReminderForLevel(startParameter.levelConfig.levelNo))
            {
                RateUsStateStartParameter parameter = new RateUsStateStartParameter
                {
                    onDone = action
                };
                Manager.Get<StateMachineManager>().PushState<RateUsState>(parameter);
            }
            else
            {
                action();
            }
        }

        private void OnNextLevel()
        {
            // From level 3 this asks for level 4. A null config means there is no next level, so
            // it falls back to the map.
            LevelConfig nextLevelConfig = Manager.Get<LevelsManager>().GetConfigWithNo(startParameter.levelConfig.levelNo + 1);
            if (nextLevelConfig == null)
            {
                OnBackToMap();
                return;
            }
            LoadSceneryStateStartParameter parameter = new LoadSceneryStateStartParameter
            {
                levelConfig = nextLevelConfig
            };
            Manager.Get<StateMachineManager>().SetState<LoadSceneryState>(parameter);
        }

        private void OnRestart()
        {
            LoadSceneryStateStartParameter parameter = new LoadSceneryStateStartParameter
            {
                levelConfig = startParameter.levelConfig
            };
            Manager.Get<StateMachineManager>().SetState<LoadSceneryState>(parameter);
        }

        private void OnBackToMap()
        {
            Manager.Get<StateMachineManager>().SetState<ChooseLevelState>();
        }
    }
}
