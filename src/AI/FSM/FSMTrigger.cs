namespace AI.FSM
{
    /// <summary>
    /// One condition for leaving a state.
    /// </summary>
    public abstract class FSMTrigger
    {
        public FSMTriggerID triggerId;

        public FSMTrigger()
        {
            Init();
        }

        public abstract void Init();

        protected abstract bool Evaluate(BaseFSM fsm);

        /// <summary>
        /// True when the condition holds this frame.
        /// </summary>
        public bool HandleTrigger(BaseFSM fsm)
        {
            return Evaluate(fsm);
        }
    }
}
