/*
 * Three public static lists give fixed orderings: one of loot types, one of component types, and a
 * short list of six loot types. A value's rank is its position in the list. The lists are built
 * once when the type first initializes. They are public and mutable, so a change made by any
 * caller is seen by every reader.
 */
using System.Collections.Generic;

public class LootTypeClass
{
    /// <summary>
    /// Holds 42 loot types. A type left out has no position in this order, so a new LootType needs
    /// an entry here in the place it should take.
    /// </summary>
    public static List<LootType> lootTypeSortOrder = new List<LootType>()
    {
        LootType.KeeperXP,
        LootType.TowerTrophies,
        LootType.Valor,
        LootType.Prestige,
        LootType.EventPoints,
        LootType.Platinum,
        LootType.BattleChest,
        LootType.BattleKey,
        LootType.SkillTome,
        LootType.GuildShopResourcesPack,
        LootType.Recipe,
        LootType.StarterHero,
        LootType.Hero,
        LootType.HeroPortal,
        LootType.SoulStone,
        LootType.HeroicMissionSoulStone,
        LootType.FixedSkillScroll,
        LootType.RandomSkillScroll,
        LootType.HeroRandomSkillScroll,
        LootType.RawWeapon,
        LootType.Weapon,
        LootType.ArmorSet,
        LootType.Monster,
        LootType.Defense,
        LootType.RandomWeapon,
        LootType.RandomArmor,
        LootType.RandomMonster,
        LootType.RandomDefense,
        LootType.WizardTowerTickets,
        LootType.Component,
        LootType.SkillPoints,
        LootType.TrainingPoints,
        LootType.TrainingPointsMultiplier,
        LootType.ArtisanTrainingPoints,
        LootType.ArtisanPointsMultiplier,
        LootType.Food,
        LootType.FoodMultiplier,
        LootType.Gold,
        LootType.GoldMultiplier,
        LootType.DungeonKeys,
        LootType.GuildMarks,
        LootType.RandomAdventureLootDrop,
    };

    /// <summary>
    /// Starts with None, then lists the component types one after another.
    /// </summary>
    public static List<ComponentType> componentTypeSortOrder = new List<ComponentType>()
    {
        ComponentType.None,
        ComponentType.Hardwood,
        ComponentType.SteelBar,
        ComponentType.MysticalEssence,
        ComponentType.AdamantineBar,
        ComponentType.ArcaneShard,
        ComponentType.CelestialOrb,
        ComponentType.VoidCore,
    };

    /// <summary>
    /// A separate, shorter ordering that covers only these six types; any other loot type has no
    /// position in it.
    /// </summary>
    public static List<LootType> newHeroPackLootTypeSortOrder = new List<LootType>()
    {
        LootType.Hero,
        LootType.Weapon,
        LootType.ArmorSet,
        LootType.SoulStone,
        LootType.HeroRandomSkillScroll,
        LootType.Gold
    };
}
