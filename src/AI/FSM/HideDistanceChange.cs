namespace AI.FSM
{
    // Distance moved this frame while hiding.
    public delegate void HideDistanceChange(float distance);
}
