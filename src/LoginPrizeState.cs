/// <summary>
/// State of a daily sign-in slot.
/// </summary>
public enum LoginPrizeState
{
    hasGot,
    canGet,
    willGet
}
