/// <summary>
/// The type of Localization's unused lang field.
/// </summary>
public class LanguageManagerUtil
{
}
