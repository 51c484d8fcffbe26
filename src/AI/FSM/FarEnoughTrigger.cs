/*
 * Fires once the distance added through DistanceChange exceeds HideDistance; nothing here resets
 * NowTotalDistance, so whoever feeds it must zero it.
 */
using UnityEngine;

namespace AI.FSM
{
    public class FarEnoughTrigger : FSMTrigger
    {
        public float NowTotalDistance;

        public override void Init()
        {
            this.triggerId = FSMTriggerID.FarEnough;
        }

        public void DistanceChange(float dis)
        {
            NowTotalDistance += dis;
        }

        protected override bool Evaluate(BaseFSM fsm)
        {
            if (NowTotalDistance > fsm.HideDistance)
            {
                return true;
            }
            return false;
        }
    }
}
