/// <summary>
/// Features unlocked by keeper level; parsed by name (FeatureUnlockTypeParser), None for a blank name.
/// </summary>
public enum FeatureUnlockType
{
    None,
    Crafting,
    HeroicMissions,
    Tower,
    FeastHall,
    Potions,
    Quests,
    HeroLoot,
    DailyReward,
    HeroBattles,
    Enchanting,
}
