public enum BApplyDamageType
{
    Main,
    Bonus,
    DOT,
    Reflect,
    Cover,
    RemovedBuffs,
}
