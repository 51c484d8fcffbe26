/*
 * Fires when the target player is strictly closer than RoundMiddle, measured as full 3D distance
 * including height.
 */
using UnityEngine;

namespace AI.FSM
{
    public class SawPlayerTrigger : FSMTrigger
    {
        public override void Init()
        {
            this.triggerId = FSMTriggerID.SawPlayer;
        }

        protected override bool Evaluate(BaseFSM fsm)
        {
            if (Vector3.Distance(fsm.TargetPlayer.position, fsm.transform.position) < fsm.RoundMiddle)
            {
                return true;
            }
            return false;
        }

    }
}
