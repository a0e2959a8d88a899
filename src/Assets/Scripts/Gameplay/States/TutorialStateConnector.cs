/*
 * Holds the tutorial text and the OK button. Awake wires the button to a callback field read at
 * click time, so clicks are ignored while it is unset.
 */
using Common.Managers.States.UI;
using UnityEngine.UI;

namespace Gameplay.States
{
    public class TutorialStateConnector : UIConnector
    {
        public Text tutorialText;
        public Button okButton;

        public OnOkButtonClicked onOkButtonClicked;

        public delegate void OnOkButtonClicked();

        private void Awake()
        {
            okButton.onClick.AddListener(() =>
            {
                if (onOkButtonClicked != null)
                    onOkButtonClicked();
            });
        }
    }
}
