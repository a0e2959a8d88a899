/*
 * Holds the level preview's texts and buttons. Awake wires the play and return buttons to callback
 * fields read at click time, so callbacks can be set later and clicks do nothing while they are
 * unset. Both buttons must be assigned before Awake runs.
 */
using Common.Managers.States.UI;
using UnityEngine.UI;

namespace Gameplay.States
{
    public class StartLevelStateConnector : UIConnector
    {
        public Text levelText;
        public Text bestTimeText;
        public Button playButton;
        public Button returnButton;

        public OnPlayButtonClicked onPlayButtonClicked;
        public OnReturnButtonClicked onReturnButtonClicked;

        public delegate void OnPlayButtonClicked();
        public delegate void OnReturnButtonClicked();

        private void Awake()
        {
            playButton.onClick.AddListener(() =>
            {
                if (onPlayButtonClicked != null)
                    onPlayButtonClicked();
            });
            returnButton.onClick.AddListener(() =>
            {
                if (onReturnButtonClicked != null)
                    onReturnButtonClicked();
            });
        }
    }
}
