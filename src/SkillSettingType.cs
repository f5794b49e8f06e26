/// <summary>
/// Skill settings from None (0) to ZZ (6); Max is 7, one past.
/// </summary>
public enum SkillSettingType
{
    None = 0,
    X,
    Y,
    Z,
    XX,
    YY,
    ZZ,
    Max
}
