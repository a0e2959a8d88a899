/*
 * Rating prompt that ends by calling an onDone continuation handed in by whoever pushed it. Rating
 * records that the user rated, opens the iOS app URL and then ends as later does. Feedback pushes
 * FeedbackState and passes the same onDone on, leaving that state to finish the flow.
 */
using Common.Managers;
using Common.Managers.Audio;
using Common.Managers.States;
using Common.Managers.States.UI;
using UnityEngine;

namespace Gameplay.States
{
    public class RateUsStateStartParameter : StartParameter
    {
        public delegate void OnDone();

        public OnDone onDone;
    }

    public class RateUsState : UIConnectedState<RateUsStateConnector>
    {
        private RateUsStateStartParameter.OnDone onDone;

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);

            this.onDone = (parameter as RateUsStateStartParameter).onDone;

            connector.onRateButtonClicked = OnRate;
            connector.onFeedbackButtonClicked = OnFeedback;
            connector.onLaterButtonClicked = OnLater;
            connector.onSoundOnOffButtonClicked = Manager.Get<MixersManager>().SwapMainMute;
        }

        private void OnRate()
        {
            Manager.Get<ModelManager>().RatedAlready();
            Application.OpenURL(Manager.Get<ModelManager>().GetiOSAppURL());
            OnLater();
        }

        private void OnFeedback()
        {
            FeedbackStateStartParameter parameter = new FeedbackStateStartParameter
            {
                onDone = onDone
            };
            Manager.Get<StateMachineManager>().PushState<FeedbackState>(parameter);
        }

        /// <summary>
        /// The pop is requested before onDone runs, so any state change onDone makes comes after
        /// it. A null onDone throws here.
        /// </summary>
        private void OnLater()
        {
            Manager.Get<StateMachineManager>().PopState();
            onDone();
        }
    }
}
