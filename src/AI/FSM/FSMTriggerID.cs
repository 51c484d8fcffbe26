namespace AI.FSM
{
    /// <summary>
    /// Each ID names its trigger class: SawBorder is made as SawBorderTrigger.
    /// </summary>
    public enum FSMTriggerID
    {
        SawBorder,
        SawPart,
        SawPlayer,
        SawResource,
        LessPart,
        LessResource,
        MoveEnough,
        FarEnough
    }
}
