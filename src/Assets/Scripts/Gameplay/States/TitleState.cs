/*
 * Title screen state. Play switches to ChooseLevelState, and the sound button toggles the main
 * mute through the MixersManager fetched at start. The achievements button opens Unity's Social
 * achievements UI.
 */
using Common.Managers;
using Common.Managers.Audio;
using Common.Managers.States;
using Common.Managers.States.UI;
using UnityEngine;

namespace Gameplay.States
{
    public class TitleState : UIConnectedState<TitleStateConnector>
    {
        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);

            connector.onPlayButtonClicked = OnPlay;
            connector.onSoundOnOffButtonClicked = Manager.Get<MixersManager>().SwapMainMute;
            connector.onAchievementsButtonClicked = Social.ShowAchievementsUI;
        }

        private void OnPlay()
        {
            Manager.Get<StateMachineManager>().SetState<ChooseLevelState>();
        }
    }
}
