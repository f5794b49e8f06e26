/// <summary>
/// Kinds of potion; None comes first, so it is the default value.
/// </summary>
public enum PotionType
{
    None,
    Resurrect,
    Heal,
    Soul,
    Immune,
    Rage
}
