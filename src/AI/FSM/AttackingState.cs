/*
 * Turns the agent toward a point just ahead of the target player, re-aiming every AttackInterval
 * seconds, and each frame reports the distance moved to the MoveEnough trigger through
 * attackDistanceChange. EnterState subscribes the trigger's DistanceChange and ExitState
 * unsubscribes it, so every entry needs a matching exit or the handler is added twice.
 */
using UnityEngine;

namespace AI.FSM
{
    public class AttackingState : FSMState
    {
        MoveEnoughTrigger _MoveEnoughTrigger;
        public AttackDistanceChange attackDistanceChange;
        public Vector3 curPoint;
        public float ResetTime;

        public override void Init()
        {
            stateId = FSMStateID.Attacking;
        }

        public override void EnterState(BaseFSM fsm)
        {
            curPoint = fsm.transform.position;
            _MoveEnoughTrigger = triggers.Find(t => t.triggerId == FSMTriggerID.MoveEnough) as MoveEnoughTrigger;
            // Zeroed on each entry so MoveEnough counts only the distance covered during this
            // attack.
            _MoveEnoughTrigger.NowTotalDistance = 0;
            attackDistanceChange += _MoveEnoughTrigger.DistanceChange;

            GetTargetRotation(fsm);
        }

        Quaternion _TargetQt;
        void GetTargetRotation(BaseFSM fsm)
        {
            // Aims AttackPlayerDis units in front of the player rather than at the player; player
            // at the origin facing +z with AttackPlayerDis 5 gives a look point of (0,0,5).
            _TargetQt = Quaternion.LookRotation(fsm.TargetPlayer.position + fsm.TargetPlayer.forward * fsm.AttackPlayerDis - fsm.transform.position, new Vector3(0, 1, 0));
        }

        public override void ExitState(BaseFSM fsm)
        {
            attackDistanceChange -= _MoveEnoughTrigger.DistanceChange;
        }

        public override void Action(BaseFSM fsm)
        {
            fsm.transform.rotation = fsm.chMotor.GetLerpRotationAndCheckSpeedUp(fsm.transform.rotation, _TargetQt);
            ResetTime += Time.deltaTime;
            if (ResetTime > fsm.AttackInterval)
            {
                ResetTime = 0;
                GetTargetRotation(fsm);
            }
            attackDistanceChange(Vector3.Distance(fsm.transform.position, curPoint));
            curPoint = fsm.transform.position;
        }
    }
}
