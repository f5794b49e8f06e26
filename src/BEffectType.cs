public enum BEffectType
{
    Stat,
}
