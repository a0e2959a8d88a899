/*
 * Holds the watch and return buttons. Awake wires each one to a callback field read at click time,
 * so clicks do nothing while a callback is unset. Both buttons must be assigned before Awake runs.
 */
using Common.Managers.States.UI;
using UnityEngine.UI;

namespace Gameplay.States
{
    public class PreRewardedAdStateConnector : UIConnector
    {
        public Button watchButton;
        public Button returnButton;

        public OnWatchButtonClicked onWatchButtonClicked;
        public OnReturnButtonClicked onReturnButtonClicked;

        public delegate void OnWatchButtonClicked();
        public delegate void OnReturnButtonClicked();

        private void Awake()
        {
            watchButton.onClick.AddListener(() =>
            {
                if (onWatchButtonClicked != null)
                    onWatchButtonClicked();
            });
            returnButton.onClick.AddListener(() =>
            {
                if (onReturnButtonClicked != null)
                    onReturnButtonClicked();
            });
        }
    }
}
