namespace AI.FSM
{
    // Distance moved this frame while attacking.
    public delegate void AttackDistanceChange(float distance);
}
