/// <summary>
/// Identifies a main-menu button by number; Heroes is 0 and the default.
/// </summary>
public enum WaitForMainMenuButton
{
    Heroes = 0,
    Battle = 1,
    Campaign = 2,
    Crafting = 3,
}
