/*
 * Keeps a stack of State components. The last one is current and is the only one updated each
 * frame. SetState finishes every state from the top down, then starts one. PushState freezes the
 * current state and starts another above it. PopState finishes the top state and unfreezes the one
 * it uncovers.
 */
using System.Collections.Generic;
using Common.Managers.States;

namespace Common.Managers
{
    public class StateMachineManager : Manager
    {
        private readonly List<State> states = new List<State>();

        public State currentState
        {
            // Null on an empty stack, which SetState, PushState and Update all allow.
            get { return states.Count > 0 ? states[states.Count - 1] : null; }
        }

        public void SetState<T>(StartParameter parameter = null) where T : State
        {
            while (states.Count > 0)
            {
                FinishTopState();
            }
            StartState<T>(parameter);
        }

        public void PushState<T>(StartParameter parameter = null) where T : State
        {
            if (currentState != null)
            {
                currentState.FreezeState();
            }
            StartState<T>(parameter);
        }

        public void PopState()
        {
            FinishTopState();
            if (currentState != null)
            {
                currentState.UnfreezeState();
            }
        }

        private void StartState<T>(StartParameter parameter) where T : State
        {
            // One component per state type is looked up in the scene, so that state must exist
            // there.
            T state = FindObjectOfType<T>();
            // Added before StartState, so currentState already returns the new state while it
            // starts.
            states.Add(state);
            state.StartState(parameter);
        }

        private void FinishTopState()
        {
            State state = currentState;
            // Removed before FinishState, so while a state finishes, currentState is already the
            // one below it. PopState on an empty stack throws here.
            states.RemoveAt(states.Count - 1);
            state.FinishState();
        }

        private void Update()
        {
            if (currentState != null)
            {
                currentState.UpdateState();
            }
        }
    }
}
