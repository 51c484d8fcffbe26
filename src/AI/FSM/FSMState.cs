using System;
using System.Collections.Generic;

namespace AI.FSM
{
    /// <summary>
    /// One AI state: its triggers, and which state each trigger leads to.
    /// </summary>
    public abstract class FSMState
    {
        public FSMStateID stateId;
        public List<FSMTrigger> triggers = new List<FSMTrigger>();
        private Dictionary<FSMTriggerID, FSMStateID> _map = new Dictionary<FSMTriggerID, FSMStateID>();

        public FSMState()
        {
            Init();
        }

        /// <summary>
        /// Makes the trigger of that ID (class "&lt;ID&gt;Trigger") and maps it to the state.
        /// </summary>
        public void AddTrigger(FSMTriggerID triggerId, FSMStateID toState)
        {
            _map.Add(triggerId, toState);
            Type type = Type.GetType("AI.FSM." + triggerId + "Trigger");
            triggers.Add((FSMTrigger)Activator.CreateInstance(type));
        }

        /// <summary>
        /// None when this state has no way out for the trigger.
        /// </summary>
        public FSMStateID GetOutPutState(FSMTriggerID triggerId)
        {
            FSMStateID toState;
            if (_map.TryGetValue(triggerId, out toState))
            {
                return toState;
            }
            return FSMStateID.None;
        }

        public abstract void Init();
        public abstract void EnterState(BaseFSM fsm);
        public abstract void ExitState(BaseFSM fsm);
        public abstract void Action(BaseFSM fsm);

        /// <summary>
        /// Triggers are tried in the order they were added; the first that fires changes the state.
        /// </summary>
        public virtual void Reason(BaseFSM fsm)
        {
            for (int i = 0; i < triggers.Count; i++)
            {
                if (triggers[i].HandleTrigger(fsm))
                {
                    fsm.ChangeActiveState(triggers[i].triggerId);
                    return;
                }
            }
        }
    }
}
