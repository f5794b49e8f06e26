public enum BattleChestRarity
{
    Common,
    Rare,
    Epic,
}
