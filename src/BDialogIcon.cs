/// <summary>
/// Dialog portrait icons, named in the tutorial data (TutorialDef parses them by name).
/// </summary>
public enum BDialogIcon
{
    None,
}
