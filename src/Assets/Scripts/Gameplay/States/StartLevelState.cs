/*
 * Level preview state that shows the level number and its best recorded time. The player can then
 * start the level through LoadSceneryState or pop back. StartState needs a
 * StartLevelStateStartParameter.
 */
using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;
using UnityEngine;

namespace Gameplay.States
{
    public class StartLevelStateStartParameter : StartParameter
    {
        public LevelConfig levelConfig;
    }

    public class StartLevelState : UIConnectedState<StartLevelStateConnector>
    {
        private LevelConfig levelConfig;

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);

            this.levelConfig = (parameter as StartLevelStateStartParameter).levelConfig;

            string rankingId = RankingsIdentifiers.RankingIdForLevelNo(levelConfig.levelNo);
            // Level 7, for example, is shown as "7".
            connector.levelText.text = levelConfig.levelNo.ToString();
            // The best time is read from PlayerPrefs under the level's ranking id and formatted by
            // RankingsHelper. When that key is missing, the text shows --:-- instead.
            connector.bestTimeText.text = PlayerPrefs.HasKey(rankingId) ? RankingsHelper.FormatTime(PlayerPrefs.GetFloat(rankingId)) : "--:--";

            connector.onPlayButtonClicked = OnPlay;
            connector.onReturnButtonClicked = OnReturn;
        }

        private void OnPlay()
        {
            LoadSceneryStateStartParameter parameter = new LoadSceneryStateStartParameter
            {
                levelConfig = levelConfig
            };
            Manager.Get<StateMachineManager>().SetState<LoadSceneryState>(parameter);
        }

        private void OnReturn()
        {
            Manager.Get<StateMachineManager>().PopState();
        }
    }
}
