/*
 * Looks for parts on layer 9 within RoundMiddle and fires only when six or more are found. It then
 * stores the count in SawPartsNum as EatPartState's baseline and sets FocusTarget to the nearest
 * part by squared distance.
 */
using UnityEngine;

namespace AI.FSM
{
    public class SawPartTrigger : FSMTrigger
    {
        Collider[] colliders;

        public override void Init()
        {
            this.triggerId = FSMTriggerID.SawPart;
        }


        protected override bool Evaluate(BaseFSM fsm)
        {
            colliders = Physics.OverlapSphere(fsm.transform.position, fsm.RoundMiddle, 1 << 9);

            if (colliders.Length > 5)
            {
                fsm.SawPartsNum = colliders.Length;
                Transform minTransform = colliders[0].transform;
                for (int i = 1; i < colliders.Length; i++)
                {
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
