/*
 * Defines the contract every loot reward implements, and the enums that classify loot. An ILoot
 * reports its type, quantity, level and display text, applies itself, turns back into a LootDef,
 * merges with other loot and converts into a new LootSet.
 */
using UnityEngine;

public interface ILoot {
	LootType GetLootType();
	void Apply();
	LootDef ToRewardDef();
	bool Merge(ILoot combine);
	/// <summary>
	/// Returns nothing, so any converted result is written into newRS under the rules in config.
	/// </summary>
	void Convert( LootSet newRS, LootSetConvertConfig config );
	int GetQuantity();
	int GetBonusQuantity();
	bool AlwaysDisplayQuantity();
	string GetName();
	int GetLevel();

	LootItemSpriteLayout[] GetLayouts();
	Sprite[] GetSprites();

	string GetItemTitle();
	string GetItemMessage();
	string GetItemDescription();
}

/// <summary>
/// Names for the sprite slots a loot item can draw, with variants for skill scrolls, heroes,
/// recipes and soul stones.
/// </summary>
public enum LootItemSpriteLayout {
	Icon,
	Bg,
	Border,
	AncientSkillScrollBG,
	StandardSkillScrollBG,
	SkillScrollIcon,
	HeroIconBg,
	HeroIcon,
	RecipeBg,
	RecipeIcon,
	SoulStone
}

/// <summary>
/// Numbers are explicit and skip 5, so changing or reusing them alters what any stored integer maps
/// to.
/// </summary>
public enum LootRollType {
	SkillScroll = 1,
	EquipmentRecipe	= 2,
	Equipment	= 3,
	Component	= 4,
	Monster	= 6,
	Defenses	= 7,
	EventLoot	= 8,
	SoulStone	= 9,
	SkillPoints = 10,
	ArtisanPoints = 11
}

/// <summary>
/// Numbers are explicit, with gaps at 9, 14, 17, 23 and 25; casting a gap number still compiles but
/// names no member, so new members need free numbers.
/// </summary>
public enum LootType
{
	FixedSkillScroll = 0, //scroll
	RandomSkillScroll = 1,
	SkillPoints = 2,
	RawWeapon = 3, //item
	Weapon = 4, //item
	Gold = 5,
	HeroPortal = 6, //monster teleporter
	TrainingPoints = 7,
	ArtisanTrainingPoints = 8,
	EventPoints = 10,
	DungeonKeys = 11,
	WizardTowerTickets = 12,
	ArmorSet = 13, 
	Component = 15, // this is the crafting component...
	Defense = 16,
	Food = 18,
	Hero = 19, //hero portal
	Monster = 20, //monster teleporter
	Platinum = 21,
	SoulStone = 22,
	RandomAdventureLootDrop = 24,
	KeeperXP = 26,
	StarterHero = 27,//hero portal (older, doesn't have levelreqs)
	HeroRandomSkillScroll = 28,

	GuildShopResourcesPack = 29,

	BattleKey = 30,
	SkillTome = 31,

	GoldMultiplier = 32, // the next 5 enum values are "multipliers" and are used for distinct reasons/functions
	TrainingPointsMultiplier = 33,
	ArtisanPointsMultiplier = 34,
	FoodMultiplier = 35,
	SkillPointsMultiplier = 36,

	Valor = 37,

	GuildMarks = 38,

	BattleChest = 39,
	Recipe = 40,
	TowerTrophies = 41,
	Prestige = 42,
	HeroicMissionSoulStone = 43,
	CatacombMap = 44,
	Skin = 45,
	ItemBooster = 46,
	DailyGemsPack = 47,
	Potion = 48,
	MysteryPotion = 49,
	RandomWeapon = 50,
	RandomArmor = 51,
	RandomDefense = 52,
	RandomMonster = 53,
	None = -1 // no loot
}
