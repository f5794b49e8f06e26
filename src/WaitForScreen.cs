/// <summary>
/// Screen identifier with one member, PartyMenu, which is zero and the default.
/// </summary>
public enum WaitForScreen
{
    PartyMenu = 0,
}
