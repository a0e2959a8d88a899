/*
 * Exposes the pause menu's four buttons and a callback field for each. Awake adds one listener per
 * button that reads the matching field when clicked. A state may therefore assign or replace
 * callbacks after Awake, and a click with no callback set does nothing. All four buttons must be
 * assigned before Awake runs.
 */
using Common.Managers.States.UI;
using UnityEngine.UI;

namespace Gameplay.States
{
    public class PauseStateConnector : UIConnector
    {
        public Button resumeButton;
        public Button restartButton;
        public Button backToMapButton;
        public Button soundOnOffButton;

        /// <summary>
        /// These are plain delegate fields, so each assignment replaces the previous handler rather
        /// than adding to it.
        /// </summary>
        public OnResumeButtonClicked onResumeButtonClicked;
        public OnRestartButtonClicked onRestartButtonClicked;
        public OnBackToMapButtonClicked onBackToMapButtonClicked;
        public OnSoundOnOffButtonClicked onSoundOnOffButtonClicked;

        public delegate void OnResumeButtonClicked();
        public delegate void OnRestartButtonClicked();
        public delegate void OnBackToMapButtonClicked();
        public delegate void OnSoundOnOffButtonClicked();

        private void Awake()
        {
            resumeButton.onClick.AddListener(() =>
            {
                if (onResumeButtonClicked != null)
                    onResumeButtonClicked();
            });
            restartButton.onClick.AddListener(() =>
            {
                if (onRestartButtonClicked != null)
                    onRestartButtonClicked();
            });
            backToMapButton.onClick.AddListener(() =>
            {
                if (onBackToMapButtonClicked != null)
                    onBackToMapButtonClicked();
            });
            soundOnOffButton.onClick.AddListener(() =>
            {
                if (onSoundOnOffButtonClicked != null)
                    onSoundOnOffButtonClicked();
            });
        }
    }
}
