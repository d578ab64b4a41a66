/// <summary>
/// Hint panels of RealARUICtrl.
/// </summary>
public enum UItype
{
    WasNoCard,
    WasOneRole,
    WasTwoRoles,
    WasMoreCard,
    WasMoreRoles,
}
