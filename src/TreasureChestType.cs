/// <summary>
/// Chest kinds numbered from None (0) in order; blank lines group them without changing values.
/// </summary>
public enum TreasureChestType
{
    None,
    CombatBronze,
    CombatSilver,
    CombatGold,

    Ruby,

    BasicKeeperChest,
    GreaterKeeperChest,
    AwesomeKeeperChest,

    HeroicSmall,
    HeroicMedium,
    HeroicLarge,
    HeroicEpic,

    BattleChestCommon,
    BattleChestRare,
    BattleChestEpic,
}
