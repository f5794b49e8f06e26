/// <summary>
/// Battle effect kinds of a projectile or skill particle definition; the values are set in the data and no script names one.
/// </summary>
public enum BattleEffectType
{
}
