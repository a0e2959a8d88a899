/*
 * Level selection screen. On start it copies the level list from LevelsManager into its connector,
 * routes the connector's button callbacks to this state, plays the start sound, starts music if
 * silent and may show an interstitial ad. A chosen level either loads its scenery directly or
 * first opens the level start screen.
 */
using System.Collections.Generic;
using Common.Managers;
using Common.Managers.Audio;
using Common.Managers.States;
using Common.Managers.States.UI;
using Gameplay.Audio;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Gameplay.States
{
    public class ChooseLevelState : UIConnectedState<ChooseLevelStateConnector>
    {
        /// <summary>
        /// A copy of the manager's list, so the screen's list does not change if the manager's list
        /// does.
        /// </summary>
        private List<LevelConfig> levelConfigs;

        public Sound onStartSoundConfig;

        public override void StartState(StartParameter startParameter)
        {
            base.StartState(startParameter);
            levelConfigs = new List<LevelConfig>(Manager.Get<LevelsManager>().levels);
			connector.FillWithLevels (levelConfigs);
			// Callbacks are assigned after filling; the connector resolves them only when clicked.
			connector.onLevelClicked = OnLevel;
		    connector.onReturnButtonClicked = OnReturn;
		    connector.onSoundOnOffButtonClicked = Manager.Get<MixersManager>().SwapMainMute;
		    connector.onAchievementsButtonClicked = Social.ShowAchievementsUI;

		    onStartSoundConfig.Play();

            // Music is started only when silent, so re-entering this screen does not restart the
            // track.
            if (!Manager.Get<MusicManager>().IsPlaying())
            {
                Manager.Get<MusicManager>().Play();
            }

            // The ad manager is used only when the model manager reports an ad is due for this
            // state.
            if (Manager.Get<ModelManager>().HasToShowAdForState(this))
            {
                Manager.Get<HeyzapManagerV2>().ShowInterstitialAd(AdsContext.StateToStringId(this));
            }
        }

		private void OnLevel(LevelConfig levelConfig){
			// Example: level 10 with a logged-in user is ranked; level 7 is not.
			bool rankingsEnabled = RankingsIdentifiers.RankingsEnabledForLevelNo(levelConfig.levelNo);
			StartParameter parameter;
		    if (!rankingsEnabled)
		    {
		        parameter = new LoadSceneryStateStartParameter{levelConfig = levelConfig};
				// Unranked levels replace this state and load the scenery right away.
				Manager.Get<StateMachineManager> ().SetState<LoadSceneryState> (parameter);
		    }
		    else
		    {
				parameter = new StartLevelStateStartParameter{levelConfig = levelConfig};
                // Ranked levels are pushed on top of this state, keeping the selection screen
                // below them on the stack.
                Manager.Get<StateMachineManager> ().PushState<StartLevelState> (parameter);
		    }
		}

	    private void OnReturn()
	    {
	        // Replaces this state rather than popping, so the title screen becomes the current
	        // state.
	        Manager.Get<StateMachineManager>().SetState<TitleState>();
	    }
    }
}
