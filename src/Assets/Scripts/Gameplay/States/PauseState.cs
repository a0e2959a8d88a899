/*
 * Pause menu state. StartState takes the level config from a PauseStateStartParameter and binds
 * the connector's buttons. Resume pops this state, restart reloads the same level through
 * LoadSceneryState, back-to-map switches to ChooseLevelState, and the sound button toggles the
 * main mute.
 */
using Common.Managers;
using Common.Managers.Audio;
using Common.Managers.States;
using Common.Managers.States.UI;

namespace Gameplay.States
{
    public class PauseStateStartParameter : StartParameter
    {
        public LevelConfig levelConfig;
    }

    public class PauseState : UIConnectedState<PauseStateConnector>
    {
        private LevelConfig levelConfig;

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);

            // A parameter of any other type, or null, makes the as-cast null, and then this line
            // throws.
            this.levelConfig = (parameter as PauseStateStartParameter).levelConfig;

            connector.onResumeButtonClicked = OnResume;
            connector.onRestartButtonClicked = OnRestart;
            connector.onBackToMapButtonClicked = OnBackToMap;
            // Binds SwapMainMute on the MixersManager instance fetched now, not at click time.
            connector.onSoundOnOffButtonClicked = Manager.Get<MixersManager>().SwapMainMute;
        }

        private void OnResume()
        {
            Manager.Get<StateMachineManager>().PopState();
        }

        private void OnRestart()
        {
            LoadSceneryStateStartParameter parameter = new LoadSceneryStateStartParameter
            {
                levelConfig = levelConfig
            };
            Manager.Get<StateMachineManager>().SetState<LoadSceneryState>(parameter);
        }

        private void OnBackToMap()
        {
            Manager.Get<StateMachineManager>().SetState<ChooseLevelState>();
        }
    }
}
