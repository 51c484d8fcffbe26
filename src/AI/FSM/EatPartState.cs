/*
 * Steers the agent toward FocusTarget, and once that target is closer than 0.6 units or inactive,
 * picks the nearest collider on layer 13 within RoundMiddle as the next target and stores how many
 * it found. Reason then leaves through LessPart once that count drops to a tenth of SawPartsNum,
 * the count recorded when the parts were first sighted.
 */
using UnityEngine;

namespace AI.FSM
{
    public class EatPartState : FSMState
    {
        int NowPartsNum;

        Collider[] colliders;

        public override void Init()
        {
            stateId = FSMStateID.EatPart;
        }

        public override void EnterState(BaseFSM fsm)
        {
            NowPartsNum = fsm.SawPartsNum;
            GetTargetRotation(fsm);
        }

        public override void ExitState(BaseFSM fsm)
        {

        }

        Quaternion _TargetQt;
        void GetTargetRotation(BaseFSM fsm)
        {
            Vector3 toCenter = fsm.FocusTarget.position - fsm.transform.position;
            // LookRotation cannot use a zero vector, so standing exactly on the target keeps the
            // current facing.
            if (toCenter == Vector3.zero)
            {
                toCenter = fsm.transform.forward;
            }
            _TargetQt = Quaternion.LookRotation(toCenter, new Vector3(0, 1, 0));

        }

        public override void Action(BaseFSM fsm)
        {
            GetTargetRotation(fsm);
            fsm.transform.rotation = fsm.chMotor.GetLerpRotationAndCheckSpeedUp(fsm.transform.rotation, _TargetQt);

            // 0.36 is 0.6 squared, so the distance is compared without taking a square root.
            if (!fsm.FocusTarget.gameObject.activeSelf || Vector3.SqrMagnitude(fsm.transform.position - fsm.FocusTarget.position) < 0.36f)
            {


                colliders = Physics.OverlapSphere(fsm.transform.position, fsm.RoundMiddle, 1 << 13);
                NowPartsNum = colliders.Length;
                if (colliders.Length > 0)
                {
                    Transform minTransform = colliders[0].transform;
                    for (int i = 1; i < colliders.Length; i++)
                    {
                        if (Vector3.SqrMagnitude(colliders[i].transform.position - fsm.transform.position) < Vector3.SqrMagnitude(minTransform.position - fsm.transform.position))
                        {
                            minTransform = colliders[i].transform;
                        }
                    }
                    fsm.FocusTarget = minTransform;
                }
            }
        }

        public override void Reason(BaseFSM fsm)
        {
            base.Reason(fsm);
            // With SawPartsNum 20 the threshold is 2, so the state is left once 2 or fewer remain;
            // NowPartsNum is refreshed only when a target is reached, so this compares the last
            // count taken.
            if (NowPartsNum <= fsm.SawPartsNum * 0.1f)
            {
                fsm.ChangeActiveState(FSMTriggerID.LessPart);
            }
        }
    }
}
