public enum BattleEffectLocation
{
    Target,
}
