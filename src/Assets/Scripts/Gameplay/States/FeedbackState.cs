/*
 * Runs the feedback form in the rate-us flow. Send forwards the typed text to FeedbackManager,
 * marks the app as rated, pops two states and then calls the onDone callback from the start
 * parameter. Return pops only this state.
 */
using Common.Managers;
using Common.Managers.Audio;
using Common.Managers.States;
using Common.Managers.States.UI;
using Gameplay.Audio;
using UnityEngine;

namespace Gameplay.States
{
    public class FeedbackStateStartParameter : StartParameter
    {
        public RateUsStateStartParameter.OnDone onDone;
    }

    public class FeedbackState : UIConnectedState<FeedbackStateConnector>
    {
        public Sound onStartSoundConfig;

        private RateUsStateStartParameter.OnDone onDone;

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);
            
            // The parameter must be a FeedbackStateStartParameter with a non-null onDone, because
            // OnSend invokes it without a check.
            this.onDone = (parameter as FeedbackStateStartParameter).onDone;
            
            connector.onSendButtonClicked = OnSend;
            connector.onReturnButtonClicked = OnReturn;
            connector.onSoundOnOffButtonClicked = Manager.Get<MixersManager>().SwapMainMute;

            onStartSoundConfig.Play();
            
            // Unlike FailureState, the ad is requested immediately rather than after a delay.
            if (Manager.Get<ModelManager>().HasToShowAdForState(this))
            {
                Manager.Get<HeyzapManagerV2>().ShowInterstitialAd(AdsContext.StateToStringId(this));
            }
        }

        private void OnSend(string feedback)
        {
            Manager.Get<FeedbackManager>().SendFeedback(feedback);
            Manager.Get<ModelManager>().RatedAlready();
            
            Manager.Get<StateMachineManager>().PopState();
            // The second pop also removes the state beneath this one, so sending exits both
            // screens before onDone runs.
            Manager.Get<StateMachineManager>().PopState();

            onDone();
        }

        private void OnReturn()
        {
            Manager.Get<StateMachineManager>().PopState();
        }
    }
}
