/*
 * Runs a state machine keyed by ToString names, so an enum value and its name string refer to the
 * same state. Update calls only the current state's onUpdate. ProcessTriggerEvent takes the first
 * transition, in creation order, from the current state with the given trigger. It runs
 * onTransition while the old state is still current, switches state, and then runs onEnter.
 * Triggers have no effect until SetCurrentState has been called.
 */
using System.Collections.Generic;
using RBUtil;

namespace ValriTec
{
    /// <summary>
    /// 状态机：状态与触发器以名字区分（字符串或枚举名）。触发器沿当前状态上匹配的转换切换状态，
    /// 没有匹配的转换时不做任何事。
    /// </summary>
    public class StateMachine
    {
        class Transition
        {
            public string from;
            public string to;
            public string trigger;
            public SMDelegate onTransition;
            public SMDelegate onEnter;
        }

        private Dictionary<string, State> states = new Dictionary<string, State>();
        private List<Transition> transitions = new List<Transition>();

        public State CurrentState { get; private set; }

        public void CreateState(object name, SMDelegate onUpdate)
        {
            State state = new State(name.ToString());
            state.onUpdate = onUpdate;
            // Assigning through the indexer means that creating a state with an existing name
            // replaces the old state instead of throwing.
            states[state.name] = state;
        }

        public void CreateTransition(object from, object to, object trigger, SMDelegate onTransition = null, SMDelegate onEnter = null)
        {
            transitions.Add(new Transition
            {
                from = from.ToString(),
                to = to.ToString(),
                trigger = trigger.ToString(),
                onTransition = onTransition,
                onEnter = onEnter
            });
        }

        public void SetCurrentState(object name)
        {
            CurrentState = states[name.ToString()];
        }

        public void Update()
        {
            if (CurrentState != null && CurrentState.onUpdate != null)
            {
                CurrentState.onUpdate();
            }
        }

        public void ProcessTriggerEvent(object trigger)
        {
            Transition transition = transitions.Find(t => CurrentState != null && t.from == CurrentState.name && t.trigger == trigger.ToString());
            if (transition == null)
            {
                return;
            }
            if (transition.onTransition != null)
            {
                transition.onTransition();
            }
            // The target state is looked up only here, so a target never created with CreateState
            // throws KeyNotFoundException when the trigger fires, not when the transition is
            // added.
            CurrentState = states[transition.to];
            if (transition.onEnter != null)
            {
                transition.onEnter();
            }
        }
    }
}
