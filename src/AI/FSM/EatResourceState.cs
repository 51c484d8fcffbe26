/*
 * Steers the agent toward its current focus target every frame. Once that target is inactive or
 * within 0.5 units, it picks a new target: the nearest collider inside a sphere of radius
 * RoundMiddle on layer mask 8192. The target rotation is recomputed on every Action call, so a
 * moved or replaced target is followed without re-entering the state.
 */
using UnityEngine;

namespace AI.FSM
{
    public class EatResourceState : FSMState
    {
        private Collider[] colliders;
        private Quaternion _TargetQt;

        public override void Init()
        {
            this.stateId = FSMStateID.EatResource;
        }

        public override void EnterState(BaseFSM fsm)
        {
            GetTargetRotation(fsm);
        }

        public override void ExitState(BaseFSM fsm)
        {
        }

        private void GetTargetRotation(BaseFSM fsm)
        {
            // Faces along the agent-to-target offset with world up, so tilt comes from any height
            // difference.
            _TargetQt = Quaternion.LookRotation(fsm.FocusTarget.transform.position - fsm.transform.position, new Vector3(0, 1, 0));
        }

        public override void Action(BaseFSM fsm)
        {
            GetTargetRotation(fsm);
            fsm.transform.rotation = fsm.chMotor.GetLerpRotationAndCheckSpeedUp(fsm.transform.rotation, _TargetQt);

            // Compares squared distance, so 0.25 means closer than 0.5 units.
            if (!fsm.FocusTarget.gameObject.activeSelf || Vector3.SqrMagnitude(fsm.transform.position - fsm.FocusTarget.position) < 0.25f)
            {
                // 8192 is passed as the layer mask argument.
                colliders = Physics.OverlapSphere(fsm.transform.position, fsm.RoundMiddle, 8192);

                if (colliders.Length > 0)
                {
                    // Linear scan for the smallest squared distance; with no hits, FocusTarget is
                    // left unchanged.
                    Transform NearestPoint = colliders[0].transform;
                    for (int i = 1; i < colliders.Length; i++)
                    {
                        if (Vector3.SqrMagnitude(colliders[i].transform.position - fsm.transform.position) < Vector3.SqrMagnitude(NearestPoint.position - fsm.transform.position))
                        {
                            NearestPoint = colliders[i].transform;
                        }
                    }
                    fsm.FocusTarget = NearestPoint;
                }
            }
        }
    }
}
