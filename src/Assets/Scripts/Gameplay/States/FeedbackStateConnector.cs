/*
 * Forwards the feedback screen's return, mute and send button clicks to delegates set by
 * FeedbackState.
 */
using Common.Managers.States.UI;
using UnityEngine.UI;

namespace Gameplay.States
{
    public class FeedbackStateConnector : UIConnector
    {
        public Button returnButton;
        public Button soundOnOffButton;
        public InputField feedbackInputField;
        public Button sendButton;

        public OnSendButtonClicked onSendButtonClicked;
        public OnReturnButtonClicked onReturnButtonClicked;
        public OnSoundOnOffButtonClicked onSoundOnOffButtonClicked;

        public delegate void OnSendButtonClicked(string feedback);
        public delegate void OnReturnButtonClicked();
        public delegate void OnSoundOnOffButtonClicked();

        private void Awake()
        {
            returnButton.onClick.AddListener(() =>
            {
                if (onReturnButtonClicked != null)
                    onReturnButtonClicked();
            });
            soundOnOffButton.onClick.AddListener(() =>
            {
                if (onSoundOnOffButtonClicked != null)
                    onSoundOnOffButtonClicked();
            });
            // The input field's current text, possibly empty, is read at click time and passed to
            // the send callback.
            sendButton.onClick.AddListener(() =>
            {
                if (onSendButtonClicked != null)
                    onSendButtonClicked(feedbackInputField.text);
            });
        }
    }
}
