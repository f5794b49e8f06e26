/// <summary>
/// Projectile trail kinds; the values are set in the data and no script names one.
/// </summary>
public enum BattleEffectTrailType
{
}
