/*
 * Makes the agent turn away from its current facing and tracks how far it has travelled since
 * entering. EnterState picks a hide heading and resets the FarEnough trigger's accumulated
 * distance. It then subscribes that trigger to DistanceChange. Each Action turns toward the
 * heading and reports the distance moved since the previous frame. ExitState unsubscribes, so
 * Enter and Exit must pair or the trigger receives each step more than once.
 */
using System;
using UnityEngine;

namespace AI.FSM
{
    public class HideState : FSMState
    {
        private bool ignore = false;
        public HideDistanceChange DistanceChange;
        private FarEnoughTrigger farTrigger;

        private Quaternion _HideQt;
        private Vector3 curPoint;

        public override void Init()
        {
            this.stateId = FSMStateID.Hide;
        }

        public override void EnterState(BaseFSM fsm)
        {
            curPoint = fsm.transform.position;
            // With bit 2 set and bit 4 clear, the yaw offset lies in [-HideAngle, 0]; with
            // HideAngle 30, that is between 30 degrees left and straight back.
            if ((fsm.HitPointDir & 2) == 2 && (fsm.HitPointDir & 4) != 4)          //地形障礙物右方
            {
                _HideQt = Quaternion.LookRotation(fsm.transform.forward * -1) * Quaternion.Euler(0, UnityEngine.Random.Range(-fsm.HideAngle, 0f), 0);
            }
            else if ((fsm.HitPointDir & 2) != 2 && (fsm.HitPointDir & 4) == 4)     //地形障礙物左方
            {
                _HideQt = Quaternion.LookRotation(fsm.transform.forward * -1) * Quaternion.Euler(0, UnityEngine.Random.Range(0f, fsm.HideAngle), 0);
            }
            else
            {
                // When both bits or neither are set, the offset may fall on either side.
                _HideQt = Quaternion.LookRotation(fsm.transform.forward * -1) * Quaternion.Euler(0, UnityEngine.Random.Range(-fsm.HideAngle, fsm.HideAngle), 0);
            }

            // Needs a FarEnough trigger in this state's list; otherwise farTrigger is null and the
            // next line throws.
            farTrigger = this.triggers.Find(t => t.triggerId == FSMTriggerID.FarEnough) as FarEnoughTrigger;
            farTrigger.NowTotalDistance = 0;

            DistanceChange += farTrigger.DistanceChange;
        }

        public override void ExitState(BaseFSM fsm)
        {
            DistanceChange -= farTrigger.DistanceChange;
        }

        public override void Action(BaseFSM fsm)
        {
            if (!ignore)
            {
                fsm.transform.rotation = fsm.chMotor.GetLerpRotationAndCheckSpeedUp(fsm.transform.rotation, _HideQt);
            }
            // Reports only this frame's segment: moving from (0,0,0) to (0,0,0.3) adds 0.3.
            // curPoint is updated afterwards so that no segment is counted twice.
            DistanceChange(Vector3.Distance(fsm.transform.position, curPoint));
            curPoint = fsm.transform.position;
        }
    }
}
