/*
 * State whose enter, exit and per-frame action do nothing; BaseFSM.Update still calls
 * chMotor.MoveForward each frame.
 */
using UnityEngine;

namespace AI.FSM
{
    public class DeadState : FSMState
    {

        public override void Init()
        {
            stateId = FSMStateID.Dead;
        }

        public override void EnterState(BaseFSM fsm)
        {

        }

        public override void ExitState(BaseFSM fsm)
        {

        }

        public override void Action(BaseFSM fsm)
        {

        }
    }
}
