/*
 * Registered under LessPart, but Evaluate always returns false; EatPartState raises LessPart
 * itself from Reason.
 */
using UnityEngine;

namespace AI.FSM
{
    public class LessPartTrigger : FSMTrigger
    {
        public override void Init()
        {
            this.triggerId = FSMTriggerID.LessPart;
        }

        protected override bool Evaluate(BaseFSM fsm)
        {
            return false;
        }
    }
}
