/*
 * Adds distances passed to DistanceChange and fires once the total exceeds AttackDistance; with
 * AttackDistance 20 and steps of 0.5 it fires after 41 steps, since 40 gives exactly 20.
 */
using UnityEngine;

namespace AI.FSM
{
    public class MoveEnoughTrigger : FSMTrigger
    {
        public float NowTotalDistance;

        public override void Init()
        {
            this.triggerId = FSMTriggerID.MoveEnough;
        }

        public void DistanceChange(float dis)
        {
            NowTotalDistance += dis;
        }

        protected override bool Evaluate(BaseFSM fsm)
        {
            if (NowTotalDistance > fsm.AttackDistance)
            {
                return true;
            }
            return false;
        }
    }

}
