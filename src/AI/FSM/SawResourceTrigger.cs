/*
 * Fires when at least one collider on layer 13 lies within RoundMiddle, and points FocusTarget at
 * the nearest of them.
 */
using UnityEngine;

namespace AI.FSM
{
    public class SawResourceTrigger : FSMTrigger
    {
        Collider[] colliders;

        public override void Init()
        {
            this.triggerId = FSMTriggerID.SawResource;
        }


        protected override bool Evaluate(BaseFSM fsm)
        {
            colliders = Physics.OverlapSphere(fsm.transform.position, fsm.RoundMiddle, 1 << 13);

            if (colliders.Length > 0)
            {
                Transform minTransform = colliders[0].transform;
                for (int i = 1; i < colliders.Length; i++)
                {
                    // Squared distances sort the same as real ones, so no square root is needed;
                    // on a tie the earlier collider is kept.
                    if (Vector3.SqrMagnitude(colliders[i].transform.position - fsm.transform.position) < Vector3.SqrMagnitude(minTransform.position - fsm.transform.position))
                    {
                        minTransform = colliders[i].transform;
                    }
                }
                fsm.FocusTarget = minTransform;
                return true;
            }
            return false;
        }
    }
}
