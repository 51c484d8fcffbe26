/*
 * Detects obstacles ahead with three parallel rays cast along the agent's forward direction, from
 * its centre and 0.8 units to each side, each RoundInner long and limited to layers 11 and 12. On
 * a hit it records which rays hit in HitPointDir and stores the hit object in FocusTarget.
 */
using UnityEngine;

namespace AI.FSM
{
    public class SawBorderTrigger : FSMTrigger
    {
        RaycastHit Hit;


        public override void Init()
        {
            triggerId = FSMTriggerID.SawBorder;
        }


        protected override bool Evaluate(BaseFSM fsm)
        {
            RaycastHit hitInfo1;
            bool hit1 = Physics.Raycast(fsm.transform.position, fsm.transform.forward, out hitInfo1, fsm.RoundInner, 1 << 12 | 1 << 11);
            RaycastHit hitInfo2;
            bool hit2 = Physics.Raycast(fsm.transform.position + fsm.transform.right * 0.8f, fsm.transform.forward, out hitInfo2, fsm.RoundInner, 1 << 12 | 1 << 11);
            RaycastHit hitInfo3;
            bool hit3 = Physics.Raycast(fsm.transform.position + fsm.transform.right * -0.8f, fsm.transform.forward, out hitInfo3, fsm.RoundInner, 1 << 12 | 1 << 11);


            if (hit1 || hit2 || hit3)
            {
                // Rays are handled centre, left, right, and the left ray assigns 2 instead of
                // adding, so the results are: centre 1, left 2, right 4, centre and left 2, centre
                // and right 5, left and right 6, all three 6; the last accepted ray sets
                // FocusTarget.
                fsm.HitPointDir = 0;
                Transform cur_STransform;
                if (hit1)
                {
                    cur_STransform = hitInfo1.collider.transform;
                    // A hit is rejected when it is tagged Enemy with a PathPoint owned by this
                    // agent, or when the agent IsInGod and the object is not tagged Border; a
                    // rejection returns false at once, even if another ray found a real border,
                    // and earlier rays may already have changed HitPointDir and FocusTarget.
                    if (
                        cur_STransform.CompareTag("Enemy") && cur_STransform.GetComponent<PathPoint>().Owner == fsm.transform ||
                       (!cur_STransform.CompareTag("Border") && fsm.ChBuff.IsInGod))
                        return false;

                    fsm.HitPointDir++;
                    fsm.FocusTarget = cur_STransform;
                }
                if (hit3)
                {
                    cur_STransform = hitInfo3.collider.transform;
                    if (
                    cur_STransform.CompareTag("Enemy") && cur_STransform.GetComponent<PathPoint>().Owner == fsm.transform ||
                   (!cur_STransform.CompareTag("Border") && fsm.ChBuff.IsInGod))
                        return false;

                    fsm.HitPointDir = 2;
                    fsm.FocusTarget = cur_STransform;
                }
                if (hit2)
                {
                    cur_STransform = hitInfo2.collider.transform;
                    if (
                    cur_STransform.CompareTag("Enemy") && cur_STransform.GetComponent<PathPoint>().Owner == fsm.transform ||
                   (!cur_STransform.CompareTag("Border") && fsm.ChBuff.IsInGod))
                        return false;

                    fsm.HitPointDir += 4;
                    fsm.FocusTarget = cur_STransform;
                }
                return true;
            }
            return false;
        }
    }
}
