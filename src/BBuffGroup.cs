public enum BBuffGroup
{
    BonusAmount,
}
