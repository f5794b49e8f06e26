/// <summary>
/// Names the kinds of rewards and readiness notifications a player can collect. Values number from
/// zero in declaration order, so inserting a member shifts every later value.
/// </summary>
public enum CollectableType
{
	Hero,
	Monster,
	Defence,
	Weapon,
	Armor,
	SkillScroll,
	ActiveSkillScroll,
	PassiveSkillScroll,
	WeaponRecipe,
	ArmorRecipe,
	DefenceRecipe,
	Quest,
	FeastReady,
	HeroicMission,
	HeroPromotionReady,
	TowerCollectionReady,
	WizardTowerTickets,
	HeroShopReady,
	DailyQuest,
	Mail,
	GuildChatMessage,
	PassiveEventSkillScrolls,
	PassiveEventTrainingPoints,
	PassiveEventSkillPoints,
	PassiveEventGems,
	DailyDealChests,
	DailyDealSpecialPack,
	DailyDealTrainingPack,
	PassiveEventGold
}
