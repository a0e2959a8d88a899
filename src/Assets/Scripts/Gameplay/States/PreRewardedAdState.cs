/*
 * Offers skipping a level in exchange for a rewarded ad. Watching calls
 * HeyzapManagerV2.ShowRewardedAd, and once the ad is reported watched the level is marked skipped.
 * The next level then loads, or level selection opens when there is no next level. The return
 * button pops this state.
 */
using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;

namespace Gameplay.States
{
    public class PreRewardedAdStateStartParameter : StartParameter
    {
        public int levelNo;
    }

    public class PreRewardedAdState : UIConnectedState<PreRewardedAdStateConnector>
    {
        private int levelNo;

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);

            this.levelNo = (parameter as PreRewardedAdStateStartParameter).levelNo;

            connector.onWatchButtonClicked = OnWatch;
            connector.onReturnButtonClicked = OnReturn;
        }

        private void OnWatch()
        {
            // AdsContext has no case for this state type, so the ad tag is the NONE id, "none".
            Manager.Get<HeyzapManagerV2>().ShowRewardedAd(AdsContext.StateToStringId(this), OnWatched);
        }

        private void OnWatched()
        {
            LevelsManager levelsManager = Manager.Get<LevelsManager>();
            levelsManager.SkipLevel(levelNo);

            // Skipping level 4 leads to the config for level 5, and a null config means there is
            // no further level.
            LevelConfig nextLevelConfig = levelsManager.GetConfigWithNo(levelNo + 1);
            if (nextLevelConfig == null)
            {
                Manager.Get<StateMachineManager>().SetState<ChooseLevelState>();
                return;
            }
            LoadSceneryStateStartParameter parameter = new LoadSceneryStateStartParameter
            {
                levelConfig = nextLevelConfig
            };
            Manager.Get<StateMachineManager>().SetState<LoadSceneryState>(parameter);
        }

        private void OnReturn()
        {
            Manager.Get<StateMachineManager>().PopState();
        }
    }
}
