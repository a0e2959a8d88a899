/*
 * Exposes the rating prompt's rate, feedback, later and sound buttons, each with a callback field.
 * Awake adds a listener per button that calls the field's current delegate if one is set.
 * Callbacks can therefore be assigned after Awake, and clicks made while a field is unset are
 * ignored. Every button must be assigned before Awake runs.
 */
using Common.Managers.States.UI;
using UnityEngine.UI;

namespace Gameplay.States
{
    public class RateUsStateConnector : UIConnector
    {
        public Button rateButton;
        public Button feedbackButton;
        public Button laterButton;
        public Button soundOnOffButton;

        /// <summary>
        /// Each field holds one handler, and assigning it again replaces that handler.
        /// </summary>
        public OnRateButtonClicked onRateButtonClicked;
        public OnFeedbackButtonClicked onFeedbackButtonClicked;
        public OnLaterButtonClicked onLaterButtonClicked;
        public OnSoundOnOffButtonClicked onSoundOnOffButtonClicked;

        public delegate void OnRateButtonClicked();
        public delegate void OnFeedbackButtonClicked();
        public delegate void OnLaterButtonClicked();
        public delegate void OnSoundOnOffButtonClicked();

        private void Awake()
        {
            rateButton.onClick.AddListener(() =>
            {
                if (onRateButtonClicked != null)
                    onRateButtonClicked();
            });
            feedbackButton.onClick.AddListener(() =>
            {
                if (onFeedbackButtonClicked != null)
                    onFeedbackButtonClicked();
            });
            laterButton.onClick.AddListener(() =>
            {
                if (onLaterButtonClicked != null)
                    onLaterButtonClicked();
            });
            soundOnOffButton.onClick.AddListener(() =>
            {
                if (onSoundOnOffButtonClicked != null)
                    onSoundOnOffButtonClicked();
            });
        }
    }
}
