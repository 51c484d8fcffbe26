/*
 * Fires when no collider on layer 13 lies within RoundInner of the agent.
 */
using UnityEngine;

namespace AI.FSM
{
    public class LessResourceTrigger : FSMTrigger
    {
        Collider[] colliders;

        public override void Init()
        {
            this.triggerId = FSMTriggerID.LessResource;
        }


        protected override bool Evaluate(BaseFSM fsm)
        {
            colliders = Physics.OverlapSphere(fsm.transform.position, fsm.RoundInner, 1 << 13);

            return (colliders.Length == 0);
        }
    }
}
