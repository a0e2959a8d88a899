// Stand-in of the Unity engine (not Unity's code): animator parameters and a small state machine controller built in code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object { }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
    public enum AnimatorConditionMode { If = 1, IfNot = 2, Greater = 3, Less = 4, Equals = 6, NotEqual = 7 }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime;
        public float length;
        public bool IsName(string name) { return this.name != null && (name == this.name || name == "Base Layer." + this.name); }
    }

    public class RuntimeAnimatorController : Object
    {
        internal List<AnimatorState> states = new List<AnimatorState>();
        internal List<AnimatorStateTransition> anyStateTransitions = new List<AnimatorStateTransition>();

        public AnimatorState AddState(string name, float length = 1f)        // the first state added is the default one
        {
            var state = new AnimatorState { name = name, length = length };
            states.Add(state);
            return state;
        }

        public AnimatorStateTransition AddAnyStateTransition(AnimatorState to)
        {
            var t = new AnimatorStateTransition { destinationState = to };
            anyStateTransitions.Add(t);
            return t;
        }
    }

    public class AnimatorState
    {
        public string name;
        public float length = 1f;                                     // seconds
        internal List<AnimatorStateTransition> transitions = new List<AnimatorStateTransition>();
        internal List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        public AnimatorStateTransition AddTransition(AnimatorState to)
        {
            var t = new AnimatorStateTransition { destinationState = to };
            transitions.Add(t);
            return t;
        }

        public T AddStateMachineBehaviour<T>() where T : StateMachineBehaviour, new()
        {
            var b = new T();
            behaviours.Add(b);
            return b;
        }
    }

    public class AnimatorStateTransition
    {
        public AnimatorState destinationState;
        public bool hasExitTime;
        public float exitTime = 1f;
        internal List<AnimatorCondition> conditions = new List<AnimatorCondition>();

        public void AddCondition(AnimatorConditionMode mode, float threshold, string parameter)
        {
            conditions.Add(new AnimatorCondition { mode = mode, threshold = threshold, parameter = parameter });
        }
    }

    public struct AnimatorCondition
    {
        public AnimatorConditionMode mode;
        public float threshold;
        public string parameter;
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public AnimatorUpdateMode updateMode;
        [SerializeField] RuntimeAnimatorController m_Controller;

        // every parameter as a number (bools and triggers 1/0); names set as triggers are consumed by transitions
        Dictionary<string, float> parameters = new Dictionary<string, float>();
        HashSet<string> triggers = new HashSet<string>();
        AnimatorState current;
        float time;                                                   // seconds in the current state

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; current = null; time = 0f; }
        }

        /// <summary>
        /// Any name can be set or read here without being declared first: an unknown name reads as
        /// 0 and a set creates it. Unity instead warns about a parameter that does not exist and
        /// ignores the call.
        /// </summary>
        float Get(string name) { float v; return parameters.TryGetValue(name, out v) ? v : 0f; }
        public void SetBool(string name, bool value) { parameters[name] = value ? 1f : 0f; }
        public bool GetBool(string name) { return Get(name) != 0f; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return (int)Get(name); }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return Get(name); }
        public void SetTrigger(string name) { parameters[name] = 1f; triggers.Add(name); }

        /// <summary>
        /// The layerIndex argument is ignored, since this stub runs a single layer, unlike Unity,
        /// which reports the state of the given layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (current == null) return new AnimatorStateInfo();
            return new AnimatorStateInfo
            {
                name = current.name, length = current.length,
                normalizedTime = current.length > 0f ? time / current.length : 0f
            };
        }

        internal override void EngineUpdate(float dt)
        {
            if (m_Controller == null || m_Controller.states.Count == 0) return;
            if (current == null) Enter(m_Controller.states[0]);
            // Only UnscaledTime is treated specially, so AnimatePhysics advances like Normal in
            // the frame update. In Unity, AnimatePhysics steps the animator in the physics loop.
            time += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : dt) * speed;
            AnimatorStateTransition fired = null;
            foreach (AnimatorStateTransition t in m_Controller.anyStateTransitions)
                if ((t.destinationState != current || UsesTrigger(t)) && Holds(t)) { fired = t; break; }
            if (fired == null)
                foreach (AnimatorStateTransition t in current.transitions)
                    if (Holds(t)) { fired = t; break; }
            if (fired != null)
            {
                foreach (AnimatorCondition c in fired.conditions)
                    if (triggers.Contains(c.parameter)) parameters[c.parameter] = 0f;
                AnimatorStateInfo old = GetCurrentAnimatorStateInfo(0);
                foreach (StateMachineBehaviour b in current.behaviours) b.OnStateExit(this, old, 0);
                // The switch is instant, with no transition duration or blend between the two
                // states. In Unity, a transition crossfades over its duration before the old state
                // exits.
                Enter(fired.destinationState);
            }
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            foreach (StateMachineBehaviour b in current.behaviours) b.OnStateUpdate(this, info, 0);
        }

        void Enter(AnimatorState state)
        {
            current = state;
            time = 0f;
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            foreach (StateMachineBehaviour b in state.behaviours) b.OnStateEnter(this, info, 0);
        }

        bool UsesTrigger(AnimatorStateTransition t)
        {
            foreach (AnimatorCondition c in t.conditions) if (triggers.Contains(c.parameter)) return true;
            return false;
        }

        bool Holds(AnimatorStateTransition t)
        {
            if (t.hasExitTime && (current.length > 0f ? time / current.length : 1f) < t.exitTime) return false;
            foreach (AnimatorCondition c in t.conditions)
            {
                float v = Get(c.parameter);
                bool ok;
                switch (c.mode)
                {
                    case AnimatorConditionMode.If: ok = v != 0f; break;
                    case AnimatorConditionMode.IfNot: ok = v == 0f; break;
                    case AnimatorConditionMode.Greater: ok = v > c.threshold; break;
                    case AnimatorConditionMode.Less: ok = v < c.threshold; break;
                    case AnimatorConditionMode.Equals: ok = v == c.threshold; break;
                    default: ok = v != c.threshold; break;
                }
                if (!ok) return false;
            }
            return true;
        }
    }
}
