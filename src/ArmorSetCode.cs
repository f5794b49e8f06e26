/// <summary>
/// Armour set codes. The sets themselves are named in the game data (ArmorSetCodeParser parses them by
/// name, recipes and saves store the number); None (0) is no set, and NONE and Empty are the same value
/// under the spellings other files use.
/// </summary>
public enum ArmorSetCode
{
    None = 0,
    NONE = None,
    Empty = None,
}
