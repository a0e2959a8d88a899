/*
 * Tutorial popup. StartState puts a fixed English instruction into the connector's text, and the
 * OK button pops this state.
 */
using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;

namespace Gameplay.States
{
    public class TutorialState : UIConnectedState<TutorialStateConnector>
    {
        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);

            connector.tutorialText.text = "Drag to aim, release to shoot. Aim for the heart!";
            connector.onOkButtonClicked = OnOk;
        }

        private void OnOk()
        {
            Manager.Get<StateMachineManager>().PopState();
        }
    }
}
