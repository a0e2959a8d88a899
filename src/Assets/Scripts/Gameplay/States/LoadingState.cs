/*
 * Each update runs the base update first, then asks the state machine to switch to TitleState.
 */
using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;

namespace Gameplay.States
{
    public class LoadingState : UIConnectedState<LoadingStateConnector>
    {
        public override void UpdateState()
        {
            base.UpdateState();

            Manager.Get<StateMachineManager>().SetState<TitleState>();
        }
    }
}
