/*
 * Turns server-sent JSON event nodes into typed event objects. Each subclass calls the shared
 * SKUEvent.Init for id, name, type, dates and banner fields, then reads its own keys under
 * "metadata". SKUEventTypeParser maps the raw type string to an SKUEventType. Guild shop items and
 * mail rewards keep their metadata node and build a loot set only when first asked; guild shop
 * items also derive localized titles and descriptions from that loot. Hero battle events attach
 * SKuBattleTierChestChances, which rolls a chest rarity per tier from cumulative configured
 * chances.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Boss portal event that builds two SKURewardEvent children from one node: one typed
/// BossPortalGuilds and one typed BossPortalPlayers. Each child is tied to its own completed reward
/// list from settings.gameEventRewards.
/// </summary>
public class SKUBossPortalEvent : SKURewardEvent {

	public SKURewardEvent guildEvent;
	public SKURewardEvent playerEvent;
	public SKUBossPortalEvent() {}
	public override void Init (JSONNode node, SKUSettings settings){
		base.Init(node, settings);
		string guildRewardID;
		string playerRewardID;
		List<SKUEventRewardBracket> guildRewards = null;
		List<SKUEventRewardBracket> playerRewards = null;
		JSONClass metaData = (JSONClass)node["metadata"];

		guildRewardID = (string)metaData["guildRewardID"];
		playerRewardID = (string)metaData["playerRewardID"];
		
		// A missing reward ID is logged, not thrown. That side's reward list stays null, and the
		// child event is still built.
		if(settings.gameEventRewards.completeRewards.ContainsKey(guildRewardID)){
			guildRewards = settings.gameEventRewards.completeRewards[guildRewardID];
		} else {
			Debug.LogError("SKUEVENT: Completed Reward " + guildRewardID +" not found in SKU->gameEvents->completedRewards");
		}

		if(settings.gameEventRewards.completeRewards.ContainsKey(playerRewardID)){
			playerRewards = settings.gameEventRewards.completeRewards[playerRewardID];
		} else {
			Debug.LogError("SKUEVENT: Completed Reward " + playerRewardID +" not found in SKU->gameEvents->completedRewards");
		}

		// Each child runs the full Init on the same node, then the fields below overwrite what
		// that Init set. Milestones are cleared so only the completed reward applies. The id gets
		// a suffix, e.g. "portal7" becomes "portal7_g" here and "portal7_p" for players, keeping
		// the two ids apart from each other and from the parent.
		guildEvent = new SKURewardEvent();
		guildEvent.Init(node, settings);
		guildEvent.type = SKUEventType.BossPortalGuilds;
		guildEvent.milestoneRewards = null;
		guildEvent.milestonesRewardID = null;
		guildEvent.completedRewardID = guildRewardID;
		guildEvent.completeRewards = guildRewards;
		guildEvent.id += "_g";

		playerEvent = new SKURewardEvent();
		playerEvent.Init(node, settings);
		playerEvent.type = SKUEventType.BossPortalPlayers;
		playerEvent.milestoneRewards = null;
		playerEvent.milestonesRewardID = null;
		playerEvent.completedRewardID = playerRewardID;
		playerEvent.completeRewards = playerRewards;
		playerEvent.id += "_p";

	}
}



public class SKUCampaignEvent : SKUEvent {

	public int campaignID;

	public SKUCampaignEvent() {}
	public override void Init (JSONNode node){
		base.Init(node);
		string _campaignID = (string)node["metadata"]["campaign"];
	}
}

public class SKUDailyRewardEvent : SKUEvent {
	public string rewardSetID;
	/// <summary>
	/// Initializes in the constructor rather than through an Init override, so an instance always
	/// needs a node.
	/// </summary>
	public SKUDailyRewardEvent (JSONNode node) {
		base.Init(node);
		rewardSetID = (string)node["metadata"]["rewards"];
	}
}

public class SKUDynamicCampaignEvent : SKUEvent  {
	public string campaignSkuID;

	public SKUDynamicCampaignEvent (JSONNode node) {
		base.Init (node);
		campaignSkuID = (string)node["metadata"]["CampaignID"];
	}
}


public class SKUEventTypeParser {
	
	private static Dictionary<String, int> ati;
	
	/// <summary>
	/// Matching is case-insensitive because the input is lowered first. A null type throws on
	/// ToLower.
	/// </summary>
	public static SKUEventType Parse(String type){
		type = type.ToLower();
		// These substring tests run before the switch, so any type containing "campaignevent" or
		// "passiveevent", such as "wintercampaignevent", maps without an exact match.
		if(type.Contains("campaignevent")){
			return SKUEventType.CampaignEvent;
		} else if(type.Contains("passiveevent")){
			return SKUEventType.PassiveEvent;
		}
		
		switch (type){
		case "catacombs": 				return SKUEventType.Catacombs;
		case "wizardstower": 			return SKUEventType.WizardsTower;
		case "mailreward": 				return SKUEventType.MailReward;
		case "pvptower":				return SKUEventType.AttackTower;
		case "herobattle": 				return SKUEventType.HeroBattle;
		case "prestige": 				return SKUEventType.Prestige;
		case "guildshopitem": 			return SKUEventType.GuildShopItem;
		// Gold, gem and guild mark sales all share ShopSale, so the currency is not kept in the
		// type.
		case "goldsale":
		case "gemsale":
		case "guildmarksale":			return SKUEventType.ShopSale;
		case "banner": 					return SKUEventType.PromoBanner;
		case "herobattlerewards":		return SKUEventType.HeroBattlesRewardEvent;
		case "dailyrewards" :			return SKUEventType.DailyRewards;
		case "dynamiccampaign":			return SKUEventType.DynamicCampaign;
	    case "skinsale":				return SKUEventType.SkinSale;
		case "newhero":					return SKUEventType.NewHero;
		case "bossportal":				return SKUEventType.BossPortal;
		// Unrecognized strings become Undefined instead of failing.
		default: 						return SKUEventType.Undefined;
		}
	}

	/// <summary>
	/// Builds a localization key from the enum name, e.g. BossPortal looks up
	/// "Enum.EventType.BossPortal".
	/// </summary>
	public static string ToString (SKUEventType type)
	{
		return Localization.Instance.GetText("Enum.EventType." + type.ToString(), null);
	}
}	

public class SKUEvent {

	public string id;
	public string name;	
	public SKUEventType type;	
	public DateTime startDate;	
	public DateTime endDate;
	private string icon;
	public string banner;
	public int bannerPriority;
	public string bannerAnalyticsPostFix;

	public SKUEvent() {}

	/// <summary>
	/// Start and end are epoch numbers converted by TimeUtils. Icon and banner fields come from the
	/// nested "metadata" object, and their keys are matched exactly as written ("icon" but
	/// "Banner").
	/// </summary>
	public virtual void Init(JSONNode node){
		id = (string)node ["id"];
		name = (string)node ["name"];
		type = SKUEventTypeParser.Parse((string)node ["type"]);
		startDate = TimeUtils.DateTimeFromEpochTime(node ["start"].AsDouble);
		endDate = TimeUtils.DateTimeFromEpochTime(node ["end"].AsDouble);
		icon = (string)node ["metadata"] ["icon"];
		banner = (string)node ["metadata"] ["Banner"];
		bannerPriority = node ["metadata"] ["BannerPriority"].AsInt;
		bannerAnalyticsPostFix = (string)node ["metadata"] ["AnalyticsPostfix"];

	}

	/// <summary>
	/// The window is half-open: active from startDate inclusive up to endDate exclusive, both
	/// compared with server UTC time. An event whose end equals the current server time is already
	/// inactive.
	/// </summary>
	public bool IsActive()
	{
		DateTime now = TimeUtils.ServerTimeUTC;		

		return startDate <= now && endDate > now;
	}

	/// <summary>
	/// Returns null when no icon was configured. Otherwise it returns the stored icon prefixed with
	/// the game config's imageUrlPrefix.
	/// </summary>
	public string Icon
	{
		get {
			if(icon == null) return null;
			return Renromex.Framework.Utils.NKDontDestroySingleton<Renromex.Framework.LiNK.SKU.SKUSettingsManager>.getSingleton().GameConfig.imageUrlPrefix + icon;
		}
	}


}


/// <summary>
/// Guild shop item. Every item reads guildMarkCost; only items with an epoch start of 0 count as
/// fixed and also get guildMarkPrices, which stays null for the rest.
/// </summary>
public class SKUGuildShopItem : SKUEvent {

	public bool isFixed;
	public int guildMarkCost;
	public List<int> guildMarkPrices;
	public string description;
	public int weeklyLimit;
	

	private JSONNode rewardsNode;
	private LootSet lootSet;
	public SKUGuildShopItem() {}
	public override void Init (JSONNode node)
	{
		base.Init (node);
		
		JSONNode metaData = node["metadata"];
	
		isFixed = node["start"].AsDouble == 0;
		guildMarkCost = metaData ["guildMarksRequired"].AsInt;
		if(isFixed) {
			guildMarkPrices = new List<int>();
			JSONNode pricesArray = metaData["guildMarkPrices"];
			if(pricesArray != string.Empty) {
				foreach(JSONNode child in pricesArray.Children)
				{
					guildMarkPrices.Add(child.AsInt);
				}
			}
		}
		description = (string)metaData ["description"];
		// The whole metadata node is kept so GetLootSet can parse rewards on first use instead of
		// at load time.
		rewardsNode = metaData;
		weeklyLimit = node["weeklyLimit"].AsInt;
	}

	/// <summary>
	/// Parses rewards only on the first call and caches the set; every call returns lootSet.Clone()
	/// of that cache. Without a rewards node, the set is never parsed.
	/// </summary>
	public LootSet GetLootSet()
	{
		if(lootSet == null) {
			lootSet = new LootSet(true, AnalyticsManager.LootSources.GuildShop);
			if(rewardsNode != null) {
				LootImporterUtil.ParseLootJSON(rewardsNode, lootSet);
			}
		}
		return lootSet.Clone();
	}
	
	/// <summary>
	/// Picks the name segment of a localization key. The five fixed ids map straight to names. Any
	/// other item is named after the first loot type found in the order Weapon, ArmorSet,
	/// Component, Monster, Defense, Gold, so a set holding a weapon and gold is named "Weapon".
	/// Returns "ERROR" when none match.
	/// </summary>
	string GetLootName(LootSet loot)
	{
		if(id == "fixedGuildShopItem1") {
			return "BattleKeys";
		} else if(id == "fixedGuildShopItem2") {
			return "SkillTomes";
		} else if(id == "fixedGuildShopItem3") {
			return "PortalStonePack";
		} else if(id == "fixedGuildShopItem4") {
			return "ResourcesPack";
		}  else if(id == "fixedGuildShopItem5") {
			return "CatacombsMaps";
		} else {
			if(loot.GetRewardsByType(LootType.Weapon).Count > 0) {
				return "Weapon";
			}
			if(loot.GetRewardsByType(LootType.ArmorSet).Count > 0) {
				return "Armor";
			}
			if(loot.GetRewardsByType(LootType.Component).Count > 0) {
				int qty = loot.GetRewardTypeQty(LootType.Component);
				// Quantity picks singular or plural: one component gives "Component", three give
				// "ComponentPlural".
				if(qty == 1) {
					return "Component";
				} else {
					return "ComponentPlural";
				}
			}
			
			if(loot.GetRewardsByType(LootType.Monster).Count > 0) {
				return "Monster";
			}
			if(loot.GetRewardsByType(LootType.Defense).Count > 0) {
				return "Defense";
			}
			if(loot.GetRewardsByType(LootType.Gold).Count > 0) {
				return "Gold";
			}
			return "ERROR";
		}
	}
	
	string FormatQty(LootSet loot, LootType lootType) {
		return loot.GetRewardTypeQty(lootType).ToString();
	}

	/// <summary>
	/// Fills the localized template named by key. Only the first item of each loot type supplies
	/// names, rarities and levels. A type with no item fills its slots with "Error", which shows
	/// only if the template uses that placeholder.
	/// </summary>
	string FormatLoc(LootSet loot, string key) {
		List<ILoot> weaponList = loot.GetRewardsByType(LootType.Weapon);
		LootWeapon weaponLoot = null;
		if(weaponList.Count > 0) {
			weaponLoot = weaponList[0] as LootWeapon;
		}
		List<ILoot> armorList = loot.GetRewardsByType(LootType.ArmorSet);
		LootArmorSet armorLoot = null;
		if(armorList.Count > 0) {
			armorLoot = armorList[0] as LootArmorSet;
		}
		List<ILoot> compList = loot.GetRewardsByType(LootType.Component);
		LootComponent compLoot = null;
		if(compList.Count > 0) {
			compLoot = compList[0] as LootComponent;
		}
		
		List<ILoot> monsterList = loot.GetRewardsByType(LootType.Monster);
		LootMonster monsterLoot = null;
		if(monsterList.Count > 0) {
			monsterLoot = monsterList[0] as LootMonster;
		} 

		List<ILoot> defenseList = loot.GetRewardsByType(LootType.Defense);
		LootDefense defenseLoot = null;
		if(defenseList.Count > 0) {
			defenseLoot = defenseList[0] as LootDefense;
		} 

		
		// The two arrays are parallel: the placeholder at each index takes the value at the same
		// index, so adding or reordering a placeholder needs the matching change in the value
		// array. The two scroll quantities are fixed at 1 and 4, not read from the loot.
		return Localization.Instance.GetFormatedText(key, 
		                                              new string[] {
			"BattleKeyQty", "SkillTomeQty",
			"SkillTomeAncientScrollQty", "SkillTomeNormalScrollQty",
			"GoldenPortalStoneQty", "StandardPortalStoneQty",
			"ArmorName", "ArmorRarity", "ArmorType", "ArmorLevel", 
			"ComponentName", "ComponentPluralName", "ComponentQty", 
			"WeaponName", "WeaponRarity", "WeaponType", "WeaponLevel", 
			"GoldQty",
			"MonsterName", "MonsterRarity", "MonsterLevel",
			"DefenseName", "DefenseRarity", "DefenseLevel"
		}, 
		                                                new string[] {
			FormatQty(loot, LootType.BattleKey), 
			FormatQty(loot, LootType.SkillTome),
			1.ToString(), 4.ToString(),
			loot.GetPortalStoneQty(HeroRewardType.GoldHeroPrison).ToString(),
			loot.GetPortalStoneQty(HeroRewardType.HeroPrison).ToString(),
			armorLoot == null ? "Error" : armorLoot.GetName(),
			armorLoot == null ? "Error" : RarityParser.ToString(armorLoot.GetArmorSet().rarity),
			armorLoot == null ? "Error" : ArmorClassTypeParser.ToString(armorLoot.GetArmorSet().armorClass),
			armorLoot == null ? "Error" : armorLoot.level.ToString(),
			compLoot == null ? "Error" : compLoot.GetName(),
			compLoot == null ? "Error" : compLoot.GetPluralName(),
			compLoot == null ? "Error" : compLoot.GetQuantity().ToString(),
			weaponLoot == null ? "Error" : weaponLoot.GetName(),
			weaponLoot == null ? "Error" : RarityParser.ToString(weaponLoot.GetWeapon().rarity),
			weaponLoot == null ? "Error" : WeaponClassTypeParser.ToString(weaponLoot.GetWeapon().weaponClass),
			weaponLoot == null ? "Error" : weaponLoot.level.ToString(),
			FormatQty(loot, LootType.Gold),
			monsterLoot == null ? "Error" : monsterLoot.GetName(),
			monsterLoot == null ? "Error" : RarityParser.ToString(monsterLoot.GetMonster().rarity),
			monsterLoot == null ? "Error" : monsterLoot.monsterLevel.ToString(),
			defenseLoot == null ? "Error" : defenseLoot.GetName(),
			defenseLoot == null ? "Error" : RarityParser.ToString(defenseLoot.GetDefense().rarity),
			defenseLoot == null ? "Error" : defenseLoot.defenseLevel.ToString()
		});
	}

	/// <summary>
	/// The key is "GuildShopItem.&lt;name&gt;.Title", e.g. "GuildShopItem.Gold.Title";
	/// fixedGuildShopItem5 uses the catacomb map item name instead. When the localization table
	/// lacks the key, the raw event name is returned.
	/// </summary>
	public string FormatTitle(LootSet loot) {
		string key = "GuildShopItem." + GetLootName(loot) + ".Title";
		if(id == "fixedGuildShopItem5") {
			key = "LootItem.CatacombMap.Name";
		}

		if(!Localization.Instance.HasKey(key)) {
			return name;
		}
		return FormatLoc(loot, key);
	}

	/// <summary>
	/// Same key scheme with ".Description", falling back to the metadata description.
	/// fixedGuildShopItem5 skips templating: three maps give "3 x " followed by the localized map
	/// name.
	/// </summary>
	public string FormatDesc(LootSet loot) {
		string key = "GuildShopItem." + GetLootName(loot) + ".Description";
		if(id == "fixedGuildShopItem5") {
			key = "LootItem.CatacombMap.Name";
			return loot.GetRewardTypeQty(LootType.CatacombMap) + " x " + Localization.Instance.GetText(key);
			
		}


		if(!Localization.Instance.HasKey(key)) {
			return description;
		}
		return FormatLoc(loot, key);
	}
}

/// <summary>
/// One rarity and its probability share within a tier's chance list. RollChest sums these in list
/// order.
/// </summary>
[Serializable]
public class BattleTierChestChanceData {
	public BattleChestRarity rarity;
	public float chance;
	
	public BattleTierChestChanceData() {}
	public BattleTierChestChanceData(BattleChestRarity rarity, float chance) {
		this.rarity = rarity;
		this.chance = chance;
	}
};

/// <summary>
/// Per-tier chest chances for pvp and wizards battles. Each outer list is indexed by tier and holds
/// two tiers; each inner list holds Common, Rare and Epic in that order. Both stay null when the
/// config lacks them.
/// </summary>
public class SKuBattleTierChestChances {
	public List<List<BattleTierChestChanceData>> pvpTierChestChances;
	public List<List<BattleTierChestChanceData>> wizardsTierChestChances;

	public SKuBattleTierChestChances() {}

	/// <summary>
	/// With no chances configured, the tier's own RollChest decides. Otherwise tierNumber 1 selects
	/// index 0 and 2 selects index 1; any other tier number throws. The roll in [0, 1] is compared
	/// with a running sum: with Common 0.6, Rare 0.3 and Epic 0.1, a roll of 0.75 passes Common at
	/// 0.6 and lands on Rare at 0.9. If the chances never exceed the roll, null is returned.
	/// </summary>
	public BattleTierChestChanceData RollChest(bool wizardsChosen, BattleTierData tier) {
		if(pvpTierChestChances == null) {
			return tier.RollChest();
		}
		List<BattleTierChestChanceData> chanceList = wizardsChosen ? wizardsTierChestChances[tier.tierNumber - 1] : pvpTierChestChances[tier.tierNumber - 1];
		float currentChance = 0;
		float rolledChance = UnityEngine.Random.Range(0, 1.0f);
		foreach (BattleTierChestChanceData data in chanceList) {
			currentChance += data.chance;
			if (rolledChance < currentChance) {
				return data;
			}
		}
		return null;
	}


	/// <summary>
	/// Returns defaultValue when the field is absent, so a missing wizards chance reads as 0.
	/// </summary>
	float ReadFloat(JSONNode node, string fieldName, float defaultValue = 0.0f) {
		if(node[fieldName] == null) {
			return defaultValue;
		}
		return node[fieldName].AsFloat;
	}

	/// <summary>
	/// Only the presence of pvpTier0CommonChance decides whether any chances load. The other pvp
	/// fields are read directly, while wizards fields go through ReadFloat and default to 0. A
	/// config with only pvp values therefore gives all-zero wizards lists, and RollChest then
	/// returns null for wizards rolls.
	/// </summary>
	public void Init(JSONNode nodeM)
	{
		if(nodeM == null || nodeM["pvpTier0CommonChance"] == null) {  
			pvpTierChestChances = null;
			wizardsTierChestChances = null;
		} else {



			List<BattleTierChestChanceData> chanceList0 = new List<BattleTierChestChanceData>();
			chanceList0.Add(new BattleTierChestChanceData(BattleChestRarity.Common, nodeM["pvpTier0CommonChance"].AsFloat));
			chanceList0.Add(new BattleTierChestChanceData(BattleChestRarity.Rare, nodeM["pvpTier0RareChance"].AsFloat));
			chanceList0.Add(new BattleTierChestChanceData(BattleChestRarity.Epic, nodeM["pvpTier0EpicChance"].AsFloat));

			List<BattleTierChestChanceData> chanceList1 = new List<BattleTierChestChanceData>();
			chanceList1.Add(new BattleTierChestChanceData(BattleChestRarity.Common, nodeM["pvpTier1CommonChance"].AsFloat));
			chanceList1.Add(new BattleTierChestChanceData(BattleChestRarity.Rare, nodeM["pvpTier1RareChance"].AsFloat));
			chanceList1.Add(new BattleTierChestChanceData(BattleChestRarity.Epic, nodeM["pvpTier1EpicChance"].AsFloat));
			
			pvpTierChestChances = new List<List<BattleTierChestChanceData>>();
			pvpTierChestChances.Add(chanceList0);
			pvpTierChestChances.Add(chanceList1);
			

			chanceList0 = new List<BattleTierChestChanceData>();
			chanceList0.Add(new BattleTierChestChanceData(BattleChestRarity.Common, ReadFloat(nodeM, "wizardsTier0CommonChance")));
			chanceList0.Add(new BattleTierChestChanceData(BattleChestRarity.Rare, ReadFloat(nodeM, "wizardsTier0RareChance")));
			chanceList0.Add(new BattleTierChestChanceData(BattleChestRarity.Epic, ReadFloat(nodeM, "wizardsTier0EpicChance")));
			
			chanceList1 = new List<BattleTierChestChanceData>();
			chanceList1.Add(new BattleTierChestChanceData(BattleChestRarity.Common, ReadFloat(nodeM, "wizardsTier1CommonChance")));
			chanceList1.Add(new BattleTierChestChanceData(BattleChestRarity.Rare, ReadFloat(nodeM, "wizardsTier1RareChance")));
			chanceList1.Add(new BattleTierChestChanceData(BattleChestRarity.Epic, ReadFloat(nodeM, "wizardsTier1EpicChance")));

			
			wizardsTierChestChances = new List<List<BattleTierChestChanceData>>();
			wizardsTierChestChances.Add(chanceList0);
			wizardsTierChestChances.Add(chanceList1);



		}
	}
	
}

/// <summary>
/// Hero battle reward event carrying a reward multiplier, a banner preview priority and its own
/// chest chances, all read from metadata.
/// </summary>
public class SKUHeroBattleRewardEvent : SKUEvent
{
	public float rewardMultiplier;
	public int bannerPreviewPriority;
	public SKuBattleTierChestChances chestChances;
	public SKUHeroBattleRewardEvent() {}
	
	public override void Init(JSONNode node)
	{
		base.Init(node);
		JSONNode metaData = node["metadata"];
		
		rewardMultiplier = metaData["RewardMultiplier"].AsFloat;
		bannerPreviewPriority = metaData["BannerPreviewPriority"].AsInt;
		
		// Without pvpTier0CommonChance in the metadata, the chance lists stay null and rolls fall
		// back to the tier's own RollChest.
		chestChances = new SKuBattleTierChestChances();
		chestChances.Init(metaData);
	}
}

public class SKUHeroBattleEvent : SKURewardEvent
{
	public SKuBattleTierChestChances chestChances;
	public SKUHeroBattleEvent() {}
	
	public override void Init(JSONNode node, SKUSettings settings)
	{
		base.Init(node, settings);
		JSONNode metaData = node["metadata"];
		chestChances = new SKuBattleTierChestChances();
		chestChances.Init(metaData);
	}
}


/// <summary>
/// Mail gift event. Rewards are parsed from metadata only on first request, as for guild shop
/// items, but tagged with the Gift loot source.
/// </summary>
public class SKUMailRewardEvent : SKUEvent {
	
	public string mailTitle;
	public string mailMessage;
	
	private JSONNode rewardsNode;
	private LootSet lootSet;

	public SKUMailRewardEvent() {}
	public override void Init (JSONNode node){
		base.Init(node);
		JSONNode metaData = node["metadata"];
		
		mailTitle = (string)metaData ["mailTitle"];
		mailMessage = (string)metaData ["mailMessage"];
		rewardsNode = metaData;
	}
	
	/// <summary>
	/// Cached after the first parse; each call returns lootSet.Clone() of the cache.
	/// </summary>
	public LootSet GetLootSet()
	{
		if(lootSet == null) {
			lootSet = new LootSet(true, AnalyticsManager.LootSources.Gift);
			if(rewardsNode != null) {
				LootImporterUtil.ParseLootJSON(rewardsNode, lootSet);
			}
		}
		return lootSet.Clone();
	}
}

/// <summary>
/// New hero offer that ties three store products, found by the fixed ids below, to the configured
/// hero, weapon and armor.
/// </summary>
public class SKUNewHero : SKUEvent
{
	public bool persist;
	public bool salePrice;
	public UnitCode heroCode;	
	public WeaponCode heroPackWeaponCode;
	public int heroPackWeaponLevel;	
	public ArmorSetCode heroPackArmorCode;
	public int heroPackArmorLevel;
	public static int normalStoreID = 189;
	public static int heroPackStoreID = 190;
	public static int gemsStoreID = 192;

	public SKUNewHero() {}

	/// <summary>
	/// Case-insensitive: "TRUE" and "1" give true, anything else false. A null value throws.
	/// </summary>
	bool ParseBool(string value)
	{
		value = value.ToLower();
		return value == "true" || value == "1";
	}
	/// <summary>
	/// Looks up the shop definition by product id and writes this event's hero, weapon and armor
	/// values into its lootSet before returning it. The three getters below all go through this
	/// step.
	/// </summary>
	ShopItemDef GetShopItem(int productID)
	{		
		ShopItemDef itemDef = DataAsset.Instance.def.GetShopItem(productID);
		ApplyLootValues(itemDef.lootSet);		
		return itemDef;
	}

	/// <summary>
	/// Every weapon and armor entry in the set is overwritten with this event's codes and levels,
	/// whatever it held before. TheHonestMerchant.ApplyUnitCode then applies heroCode to the set.
	/// </summary>
	public void ApplyLootValues(LootSet lootSet)
	{
		foreach(ILoot loot in lootSet.loot)
		{
			if(loot is LootWeapon) {
				LootWeapon lw = loot as LootWeapon;
				lw.weaponCode = heroPackWeaponCode;
				lw.level = heroPackWeaponLevel;
			} else if(loot is LootArmorSet) {
				LootArmorSet las = loot as LootArmorSet;
				las.armorSetCode = heroPackArmorCode;
				las.level = heroPackArmorLevel;
			}						
		}
		TheHonestMerchant.ApplyUnitCode(lootSet, heroCode);
	}

	public ShopItemDef GetStandardShopItem()
	{
		return GetShopItem(SKUNewHero.normalStoreID);
	}

	public ShopItemDef GetGemsShopItem()
	{
		return GetShopItem(SKUNewHero.gemsStoreID);
	}

	public ShopItemDef GetPackShopItem()
	{
		return GetShopItem(SKUNewHero.heroPackStoreID);
	}
	
	public override void Init(JSONNode node)
	{
		base.Init(node);
		
		JSONNode metaData = node["metadata"];
		persist = metaData["persist"].AsBool;
		
		string activePrice = (string)metaData ["activePrice"];
		// Only "sale", in any case, sets salePrice. A missing activePrice throws on ToLower.
		salePrice = activePrice.ToLower() == "sale" ? true : false;

		string hero = (string)metaData ["hero"];
		heroCode = UnitCodeParser.Parse(hero, true);

		heroPackWeaponCode = WeaponCodeParser.Parse((string)metaData ["heroPackWeaponCode"], true);
		// int.Parse throws when a level field is missing or not a whole number, so Init fails for
		// such configs.
		heroPackWeaponLevel = int.Parse((string)metaData ["heroPackWeaponLevel"]);

		heroPackArmorCode = ArmorSetCodeParser.Parse((string)metaData ["heroPackArmorCode"], true);
		heroPackArmorLevel = int.Parse((string)metaData ["heroPackArmorLevel"]);

	}
}

public class SKUPassiveEvent : SKUEvent 
{
	public PassiveEventType passiveEventType;
	public string rewardSetID;

	/// <summary>
	/// Built straight from the node in the constructor rather than through an Init override.
	/// </summary>
	public SKUPassiveEvent(JSONNode node) {
		base.Init(node);
		JSONNode metaData = node["metadata"];
		string type = (string)metaData ["PassiveEventType"];
		// The type string must match a PassiveEventType name exactly, case included. Otherwise a
		// warning is logged and Unknown is used.
		if(!Enum.IsDefined(typeof(PassiveEventType), type)) {
			Debug.LogWarning("Could not find passive event type: " + type);
			passiveEventType = PassiveEventType.Unknown;
		} else {
			passiveEventType = (PassiveEventType)Enum.Parse(typeof(PassiveEventType), type);
		}

		rewardSetID = (string)metaData ["Rewards"];		
	}
	
	public SKUPassiveEventRewardSet GetRewardSet()
	{
		// Looks up the reward set in the global SKUSettings at call time, so the result follows
		// whatever reward sets are loaded then. An unknown id returns null.
		if(SKUSettings.Instance.passiveEventRewards.rewardSets.ContainsKey(rewardSetID)) {
			return SKUSettings.Instance.passiveEventRewards.rewardSets[rewardSetID];
		} else {
			return null;
		}
	}
}

public class SKUPromoBanner : SKUEvent {	
	public string actionURL;	
	public int requiredKeeperLevel;
	public bool showEventDuration;

	public SKUPromoBanner() {}
	/// <summary>
	/// actionURL is read only when Action is non-empty; otherwise it stays null.
	/// </summary>
	public override void Init (JSONNode node){
		base.Init(node);
		JSONNode metaData = node["metadata"];
		string actionStr = (string)metaData ["Action"];
		if(actionStr != null && actionStr != string.Empty)
		{
			actionURL = (string)metaData ["ActionURL"];
		}

		requiredKeeperLevel = metaData["RequiredLVL "].AsInt;
		showEventDuration = metaData["ShowEventDuration"].AsBool;

		
	}
}
