/*
 * Makes the agent wander by turning toward a random yaw, which is re-rolled every 0.1 to 2.5
 * seconds. Entering keeps the current rotation as the target, so no turn happens until the first
 * timer expiry.
 */
using UnityEngine;

namespace AI.FSM
{
    public class PatrollingState : FSMState
    {
        private float ChangeTime;
        private float CurTime;
        private Quaternion _TargetQt;

        public override void Init()
        {
            this.stateId = FSMStateID.Patrolling;
        }

        public override void EnterState(BaseFSM fsm)
        {
            CurTime = 0;
            ChangeTime = UnityEngine.Random.Range(0.1f, 2.5f);
            _TargetQt = fsm.transform.rotation;
        }

        public override void ExitState(BaseFSM fsm)
        {
        }

        public override void Action(BaseFSM fsm)
        {
            fsm.transform.rotation = fsm.chMotor.GetLerpRotationAndCheckSpeedUp(fsm.transform.rotation, _TargetQt);
            // Accumulates frame time until the random interval passes, then resets.
            CurTime += Time.deltaTime;

            if (CurTime > ChangeTime)
            {
                // Offset is taken from the current rotation, not the previous target, so an
                // unfinished turn is abandoned.
                _TargetQt = fsm.transform.rotation * Quaternion.Euler(0, UnityEngine.Random.Range(-179f, 179f), 0);
                CurTime = 0;
                ChangeTime = UnityEngine.Random.Range(0.1f, 2.5f);
            }
        }

        public override void Reason(BaseFSM fsm)
        {
            base.Reason(fsm);
        }
    }
}
