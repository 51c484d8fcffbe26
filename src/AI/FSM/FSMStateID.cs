/*
 * Names the AI states that triggers lead to; None means no transition.
 */
namespace AI.FSM
{
    public enum FSMStateID
    {
        None,
        Default,
        Patrolling,
        EatPart,
        EatResource,
        Attacking,
        Hide,
        Dead
    }
}
