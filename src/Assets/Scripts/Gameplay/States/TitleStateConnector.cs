/*
 * Holds the title screen's play, sound and achievements buttons, each with a callback field. Awake
 * adds one listener per button that calls the field's delegate at click time if it is set.
 * TitleState may therefore bind callbacks after Awake, and clicks do nothing while a field is
 * unset. All three buttons must be assigned before Awake runs.
 */
using Common.Managers.States.UI;
using UnityEngine.UI;

namespace Gameplay.States
{
    public class TitleStateConnector : UIConnector
    {
        public Button playButton;
        public Button soundOnOffButton;
        public Button achievementsButton;

        public OnPlayButtonClicked onPlayButtonClicked;
        public OnSoundOnOffButtonClicked onSoundOnOffButtonClicked;
        public OnAchievementsButtonClicked onAchievementsButtonClicked;

        public delegate void OnPlayButtonClicked();
        public delegate void OnSoundOnOffButtonClicked();
        public delegate void OnAchievementsButtonClicked();

        private void Awake()
        {
            playButton.onClick.AddListener(() =>
            {
                if (onPlayButtonClicked != null)
                    onPlayButtonClicked();
            });
            soundOnOffButton.onClick.AddListener(() =>
            {
                if (onSoundOnOffButtonClicked != null)
                    onSoundOnOffButtonClicked();
            });
            achievementsButton.onClick.AddListener(() =>
            {
                if (onAchievementsButtonClicked != null)
                    onAchievementsButtonClicked();
            });
        }
    }
}
