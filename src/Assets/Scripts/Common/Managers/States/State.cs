/*
 * Base of the states that StateMachineManager drives. StartState and FinishState are called on
 * entering and leaving the stack, UpdateState each frame while on top, and FreezeState and
 * UnfreezeState when covered and uncovered.
 */
using UnityEngine;

namespace Common.Managers.States
{
    public class State : MonoBehaviour
    {
        public virtual void StartState(StartParameter parameter)
        {
        }

        public virtual void UpdateState()
        {
        }

        public virtual void FreezeState()
        {
        }

        public virtual void UnfreezeState()
        {
        }

        public virtual void FinishState()
        {
        }
    }
}
