using System.Collections.Generic;

namespace MT
{
    /// <summary>
    /// A lite state machine. States are ids, each with enter / update / exit callbacks that get the
    /// machine. ChangeState exits the current state and enters the new one at once (also when it
    /// is the same id, which restarts it); Update runs the current state's update.
    /// </summary>
    public class LiteFSMState
    {
        public delegate void StateCallback(LiteFSMState fsm);

        private class State
        {
            public StateCallback OnEnter;
            public StateCallback OnUpdate;
            public StateCallback OnExit;
        }

        public const int None = -1;

        private Dictionary<int, State> Dic_State = new Dictionary<int, State>();

        //当前状态
        public int CurrentState { get; private set; } = None;

        public void AddState(int id, StateCallback onEnter, StateCallback onUpdate, StateCallback onExit)
        {
            Dic_State[id] = new State { OnEnter = onEnter, OnUpdate = onUpdate, OnExit = onExit };
        }

        /// <summary>
        /// An id never added throws. The new id is current before its enter runs, so an enter may
        /// change state again.
        /// </summary>
        public void ChangeState(int id)
        {
            State next = Dic_State[id];
            State cur;
            if (Dic_State.TryGetValue(CurrentState, out cur) && cur.OnExit != null)
            {
                cur.OnExit(this);
            }
            CurrentState = id;
            if (next.OnEnter != null)
            {
                next.OnEnter(this);
            }
        }

        public void Update()
        {
            State cur;
            if (Dic_State.TryGetValue(CurrentState, out cur) && cur.OnUpdate != null)
            {
                cur.OnUpdate(this);
            }
        }
    }
}
