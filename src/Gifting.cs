/*
 * Turns inbox messages into reward mail. When it starts with a player that has an account, Gifting
 * reads the inbox channel and hands each new message's payload to GiftMessageModel.parse. parse
 * fills the reward fields from a JSON list of named currencies. OnGiftReceived then copies every
 * positive amount and every list entry into one LootSet, wraps it in a mail and adds that mail to
 * the player's mailbox. Each message id is recorded in the profile's received list, which is
 * shared state, so a message is handled at most once; the id is recorded even when the payload
 * fails to parse.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Renromex.Framework.Utils.MiniJSON;
using Renromex.LiNK;
using Renromex.LiNK.DataModels;
using Renromex.LiNK.Errors;
using Secure;
using UnityEngine;
using Json = Renromex.Framework.Utils.MiniJSON.Json;

/// <summary>
/// Holds the rewards decoded from one gift payload. Fields the payload never names keep their
/// initial values, and the list fields start empty, so a missing reward grants nothing.
/// </summary>
public class GiftMessageModel
{
	private const string KEY_GOLD = "gold";

	private const string KEY_GEMS = "gems";

	private const string KEY_SCROLLS = "scrolls";

	private const string KEY_PORTALS = "portals";

	private const string KEY_GOLDPORTALS = "goldPortals";

	private const string KEY_TRAININGPOINTS = "trainingPoints";

	private const string KEY_ARTISANPOINTS = "artisanPoints";

	private const string KEY_FOOD = "food";

	private const string KEY_ANCIENTSCROLLS = "ancientScrolls";

	private const string KEY_DUMMY_PURCHASE = "dummyPurchase";

	private const string KEY_GUILDMARKS = "guildMarks";

	private const string KEY_HARDWOOD = "hardwood";

	private const string KEY_STEELBAR = "steelBar";

	private const string KEY_MYSTICALESSENCE = "mysticalEssence";

	private const string KEY_ADAMANTINEBAR = "adamantineBar";

	private const string KEY_ARCANESHARD = "arcaneShard";

	private const string KEY_CELESTIALORB = "celestialOrb";

	private const string KEY_VOIDCORE = "voidCore";

	private const string KEY_SOULSTONES = "soulStones";

	private const string KEY_HEROSCROLLS = "heroScrolls";

	private const string KEY_HEROANCIENTSCROLLS = "heroAncientScrolls";

	private const string KEY_ENABLECHAT = "enableChat";

	private const string KEY_WEAPONS = "weapons";

	private const string KEY_ARMORSETS = "armorSets";

	private const string KEY_MONSTERS = "monsters";

	private const string KEY_MACHINES = "machines";

	private const string KEY_JSONREWARDS = "jsonRewards";

	private const string KEY_SKINS = "skins";

	private const string KEY_SKILLPOINTS = "skillPoints";

	private const string KEY_BATTLEKEYS = "battleKeys";

	private const string KEY_TOWERTICKETS = "towerTickets";

	private const string KEY_BATTLECHESTCOMMON = "battleChestCommon";

	private const string KEY_BATTLECHESTRARE = "battleChestRare";

	private const string KEY_BATTLECHESTEPIC = "battleChestEpic";

	private const string KEY_CATACOMBMAPS = "catacombMaps";

	private const string KEY_WEAPONBOOSTERS = "weaponBoosters";

	private const string KEY_ARMORBOOSTERS = "armorBoosters";

	private const string KEY_MONSTERBOOSTERS = "monsterBoosters";

	private const string KEY_MACHINEBOOSTERS = "machineBoosters";

	private const string KEY_DAILYGEMSPACK = "dailyGemsPack";

	private const string KEY_POTIONS = "potions";

	public ObscuredBool collected = false;

	public ObscuredString id;

	public ObscuredInt gold;

	public ObscuredInt gems;

	public ObscuredInt scrolls;

	public ObscuredInt portals;

	public ObscuredInt goldPortals;

	public ObscuredInt trainingPoints;

	public ObscuredInt artisanPoints;

	public ObscuredInt food;

	public ObscuredInt ancientScrolls;

	/// <summary>
	/// Unlike the other amounts this one is a float read with getFloat. It is never added to the
	/// loot: when it is above zero it is reported as money spent.
	/// </summary>
	public ObscuredFloat dummyPurchase;

	public ObscuredInt guildMarks;

	public ObscuredInt hardwood;

	public ObscuredInt steelBar;

	public ObscuredInt mysticalEssence;

	public ObscuredInt adamantineBar;

	public ObscuredInt arcaneShard;

	public ObscuredInt celestialOrb;

	public ObscuredInt voidCore;

	/// <summary>
	/// This list and the other unit, weapon, armor and skin lists are replaced whole by the parsed
	/// value, so if a name appears twice in the payload only the last entry survives.
	/// </summary>
	public List<GiftUnitQtyModel> soulStones = new List<GiftUnitQtyModel>();

	public List<GiftUnitQtyModel> heroScrolls = new List<GiftUnitQtyModel>();

	public List<GiftUnitQtyModel> heroAncientScrolls = new List<GiftUnitQtyModel>();

	public ObscuredBool enableChat;

	public List<GiftWeaponModel> weapons = new List<GiftWeaponModel>();

	public List<GiftArmorSetModel> armorSets = new List<GiftArmorSetModel>();

	public List<GiftUnitLevelModel> monsters = new List<GiftUnitLevelModel>();

	public List<GiftUnitLevelModel> machines = new List<GiftUnitLevelModel>();

	public List<GiftUnitSkinModel> skins = new List<GiftUnitSkinModel>();

	public ObscuredInt skillPoints;

	public ObscuredInt battleKeys;

	public ObscuredInt towerTickets;

	public ObscuredInt battleChestCommon;

	public ObscuredInt battleChestRare;

	public ObscuredInt battleChestEpic;

	public ObscuredInt catacombMaps;

	/// <summary>
	/// A single list gathers all four booster kinds, each tagged with its combine menu type when
	/// parsed. Entries are appended, so repeated booster names add up instead of replacing each
	/// other.
	/// </summary>
	public List<GiftBoosterModel> boosters = new List<GiftBoosterModel>();

	public ObscuredBool dailyGemsPack;

	/// <summary>
	/// After parse sees a jsonRewards entry, this holds that entry's value wrapped in braces.
	/// OnGiftReceived later feeds it to the loot importer.
	/// </summary>
	public string jsonRewards = string.Empty;

	/// <summary>
	/// Stays null when the payload has no message; it becomes the body text of the reward mail.
	/// </summary>
	public string message;

	public List<GiftPotionModel> potions = new List<GiftPotionModel>();

	private static Dictionary<string, int> keyLookup;

	public GiftMessageModel(string id)
	{
		this.id = id;
	}

	/// <summary>
	/// Splits the text into records on semicolons, each record into pairs on commas, and each pair
	/// on a colon. Keys are trimmed and lowercased, values only trimmed, and a later duplicate key
	/// overwrites an earlier one. For example "Unit:A, qty:3;unit:B" gives two maps, {unit=A,
	/// qty=3} and {unit=B}.
	/// </summary>
	public static List<Dictionary<string, string>> ParseMapList(string data)
	{
		List<Dictionary<string, string>> maps = new List<Dictionary<string, string>>();
		string[] entries = data.Split(";".ToCharArray());
		foreach (string entry in entries)
		{
			Dictionary<string, string> map = new Dictionary<string, string>();
			string[] pairs = entry.Split(",".ToCharArray());
			foreach (string pair in pairs)
			{
				string[] keyValue = pair.Split(":".ToCharArray());
				// A pair with no colon, or with more than one, stops reading its record. Pairs
				// read before it are kept and the map is still added, so every record yields
				// exactly one map, possibly empty.
				if (keyValue.Length != 2)
				{
					break;
				}
				map[keyValue[0].ToLower().Trim()] = keyValue[1].Trim();
			}
			maps.Add(map);
		}
		return maps;
	}

	public bool parse(string response)
	{
		// Returns false when the payload is not a JSON object, or when it has no non-null
		// currencies list. Otherwise it returns true, even if no entry matched a known name.
		Dictionary<string, object> dictionary = Json.Deserialize(response) as Dictionary<string, object>;
		if (dictionary == null)
		{
			return false;
		}
		if (dictionary.ContainsKey("currencies") && dictionary["currencies"] != null)
		{
			List<object> currencies = dictionary["currencies"] as List<object>;
			// Each entry is an object with a name and a value. The if chain handles the plain
			// numeric currencies. The switch below runs for every entry as well, but its names
			// never overlap the chain's, so each entry sets at most one field. Unknown names are
			// ignored, and a repeated numeric name keeps its last value.
			foreach (object item in currencies)
			{
				Dictionary<string, object> currency = item as Dictionary<string, object>;
				if (currency["name"].ToString() == "gold")
				{
					gold = Json.getInt(currency, "value");
				}
				else if (currency["name"].ToString() == "gems")
				{
					gems = Json.getInt(currency, "value");
				}
				else if (currency["name"].ToString() == "scrolls")
				{
					scrolls = Json.getInt(currency, "value");
				}
				else if (currency["name"].ToString() == "portals")
				{
					portals = Json.getInt(currency, "value");
				}
				else if (currency["name"].ToString() == "goldPortals")
				{
					goldPortals = Json.getInt(currency, "value");
				}
				else if (currency["name"].ToString() == "trainingPoints")
				{
					trainingPoints = Json.getInt(currency, "value");
				}
				else if (currency["name"].ToString() == "artisanPoints")
				{
					artisanPoints = Json.getInt(currency, "value");
				}
				else if (currency["name"].ToString() == "food")
				{
					food = Json.getInt(currency, "value");
				}
				else if (currency["name"].ToString() == "ancientScrolls")
				{
					ancientScrolls = Json.getInt(currency, "value");
				}
				else if (currency["name"].ToString() == "dummyPurchase")
				{
					dummyPurchase = Json.getFloat(currency, "value");
				}
				else if (currency["name"].ToString() == "guildMarks")
				{
					guildMarks = Json.getInt(currency, "value");
				}
				else if (currency["name"].ToString() == "hardwood")
				{
					hardwood = Json.getInt(currency, "value");
				}
				else if (currency["name"].ToString() == "steelBar")
				{
					steelBar = Json.getInt(currency, "value");
				}
				else if (currency["name"].ToString() == "mysticalEssence")
				{
					mysticalEssence = Json.getInt(currency, "value");
				}
				else if (currency["name"].ToString() == "adamantineBar")
				{
					adamantineBar = Json.getInt(currency, "value");
				}
				else if (currency["name"].ToString() == "arcaneShard")
				{
					arcaneShard = Json.getInt(currency, "value");
				}
				else if (currency["name"].ToString() == "celestialOrb")
				{
					celestialOrb = Json.getInt(currency, "value");
				}
				else if (currency["name"].ToString() == "voidCore")
				{
					voidCore = Json.getInt(currency, "value");
				}
				switch (currency["name"].ToString())
				{
				case "soulStones":
					// List rewards carry all their items in one string value, which the matching
					// model class parses into a list.
					soulStones = GiftUnitQtyModel.Parse(Json.getString(currency, "value"));
					break;
				case "heroScrolls":
					heroScrolls = GiftUnitQtyModel.Parse(Json.getString(currency, "value"));
					break;
				case "heroAncientScrolls":
					heroAncientScrolls = GiftUnitQtyModel.Parse(Json.getString(currency, "value"));
					break;
				case "weapons":
					weapons = GiftWeaponModel.Parse(Json.getString(currency, "value"));
					break;
				case "armorSets":
					armorSets = GiftArmorSetModel.Parse(Json.getString(currency, "value"));
					break;
				case "monsters":
					monsters = GiftUnitLevelModel.Parse(Json.getString(currency, "value"));
					break;
				case "machines":
					machines = GiftUnitLevelModel.Parse(Json.getString(currency, "value"));
					break;
				case "enableChat":
				{
					// Accepts TRUE or 1 in any letter case, with surrounding spaces removed: "
					// True " becomes "TRUE" and sets the flag. Any other text sets it to false.
					string text = Json.getString(currency, "value").ToUpper().Trim();
					enableChat = text == "TRUE" || text == "1";
					break;
				}
				case "jsonRewards":
					// The value arrives without outer braces. Wrapping it makes one JSON object
					// that SimpleJSON can parse when the loot is built.
					jsonRewards = "{" + Json.getString(currency, "value") + "}";
					break;
				case "skins":
					skins = GiftUnitSkinModel.Parse(Json.getString(currency, "value"));
					break;
				case "skillPoints":
					skillPoints = Json.getInt(currency, "value");
					break;
				case "battleKeys":
					battleKeys = Json.getInt(currency, "value");
					break;
				case "towerTickets":
					towerTickets = Json.getInt(currency, "value");
					break;
				case "battleChestCommon":
					battleChestCommon = Json.getInt(currency, "value");
					break;
				case "battleChestRare":
					battleChestRare = Json.getInt(currency, "value");
					break;
				case "battleChestEpic":
					battleChestEpic = Json.getInt(currency, "value");
					break;
				case "catacombMaps":
					catacombMaps = Json.getInt(currency, "value");
					break;
				case "weaponBoosters":
					// Booster entries append rather than replace. The menu type passed here
					// records which item category each booster belongs to.
					boosters.AddRange(GiftBoosterModel.Parse(CombineMenuType.Weapons, Json.getString(currency, "value")));
					break;
				case "armorBoosters":
					boosters.AddRange(GiftBoosterModel.Parse(CombineMenuType.Armor, Json.getString(currency, "value")));
					break;
				case "monsterBoosters":
					boosters.AddRange(GiftBoosterModel.Parse(CombineMenuType.Monsters, Json.getString(currency, "value")));
					break;
				case "machineBoosters":
					boosters.AddRange(GiftBoosterModel.Parse(CombineMenuType.Defenses, Json.getString(currency, "value")));
					break;
				case "dailyGemsPack":
				{
					string text = Json.getString(currency, "value").ToUpper().Trim();
					dailyGemsPack = text == "TRUE" || text == "1";
					break;
				}
				case "potions":
					// Potions also append, so several potions entries in one payload all reach the
					// loot.
					potions.AddRange(GiftPotionModel.Parse(Json.getString(currency, "value")));
					break;
				}
			}
		}
		else
		{
			return false;
		}
		// The message is optional and is read only after the currencies have been handled.
		if (dictionary.ContainsKey("message") && dictionary["message"] != null)
		{
			message = dictionary["message"].ToString();
		}
		return true;
	}
}

public class Gifting : MonoBehaviour
{
	/// <summary>
	/// Queries only when the profile service has a player and that player has an account. The reply
	/// arrives later, in OnGiftReceived.
	/// </summary>
	private void Start()
	{
		if (!(Renromex.Framework.Utils.NKDontDestroySingleton<TKProfileService>.getSingleton().Player == null) && !(Renromex.Framework.Utils.NKDontDestroySingleton<TKProfileService>.getSingleton().Player.LiNKAccount == null))
		{
			Renromex.Framework.Utils.NKDontDestroySingleton<TKProfileService>.getSingleton().Player.LiNKAccount.PubSub_Read.Call("inbox", OnGiftReceived, 0L);
		}
	}

	private void OnGiftReceived(HttpError error, PubSubChannelModel response)
	{
		// A failed request or an empty reply is dropped without logging, and no ids are recorded
		// for it.
		if (error != null)
		{
			return;
		}
		PubSubMessageModel[] messages = response.messages;
		if (messages == null || messages.Length <= 0)
		{
			return;
		}
		// Ids are checked against this list and added to it at the end of each pass. A message
		// already handled, earlier in this reply or in a previous one, is therefore skipped.
		List<ObscuredString> giftsReceived = global::Secure.PlayerProfile.Instance.giftsReceived;
		for (int i = 0; i < messages.Length; i++)
		{
			if (giftsReceived.Contains(messages[i].id))
			{
				continue;
			}
			GiftMessageModel giftMessageModel = new GiftMessageModel(messages[i].id);
			if (giftMessageModel.parse(messages[i].messageData.payload))
			{
				// The loot is tagged as coming from a gift. Each amount below is added only when
				// it is positive, so zero or negative values grant nothing.
				LootSet lootSet = new LootSet(false, AnalyticsManager.LootSources.Gift);
				if (giftMessageModel.gold > 0)
				{
					lootSet.AddGold(giftMessageModel.gold, 0);
				}
				if (giftMessageModel.gems > 0)
				{
					lootSet.AddPlatinum(giftMessageModel.gems);
				}
				if (giftMessageModel.scrolls > 0)
				{
					lootSet.AddRandomSkillScroll(SkillScrollType.Standard, giftMessageModel.scrolls);
				}
				if (giftMessageModel.portals > 0)
				{
					lootSet.AddHeroPortal(HeroRewardType.HeroPrison, giftMessageModel.portals);
				}
				if (giftMessageModel.goldPortals > 0)
				{
					lootSet.AddHeroPortal(HeroRewardType.GoldHeroPrison, giftMessageModel.goldPortals);
				}
				if (giftMessageModel.trainingPoints > 0)
				{
					lootSet.AddTrainingPoints(giftMessageModel.trainingPoints, 0);
				}
				if (giftMessageModel.artisanPoints > 0)
				{
					lootSet.AddArtisanTrainingPoints(giftMessageModel.artisanPoints, 0);
				}
				if (giftMessageModel.food > 0)
				{
					lootSet.AddFood(giftMessageModel.food);
				}
				if (giftMessageModel.ancientScrolls > 0)
				{
					lootSet.AddRandomSkillScroll(SkillScrollType.Ancient, giftMessageModel.ancientScrolls);
				}
				// This sets the guild data's age flag to true. A payload with the flag false never
				// clears it.
				if (giftMessageModel.enableChat)
				{
					global::Secure.PlayerProfile.Instance.guildData.is13OrOlder = true;
				}
				if (giftMessageModel.dailyGemsPack)
				{
					// The daily gems pack adds its own entry and also appends the whole loot set
					// of shop item 49 to this gift.
					ShopItemDef shopItem = DataAsset.Instance.def.GetShopItem(49);
					lootSet.AddDailyGemsPack();
					lootSet.Append(shopItem.lootSet);
				}
				if (giftMessageModel.hardwood > 0)
				{
					lootSet.AddComponent(ComponentType.Hardwood, giftMessageModel.hardwood);
				}
				if (giftMessageModel.steelBar > 0)
				{
					lootSet.AddComponent(ComponentType.SteelBar, giftMessageModel.steelBar);
				}
				if (giftMessageModel.mysticalEssence > 0)
				{
					lootSet.AddComponent(ComponentType.MysticalEssence, giftMessageModel.mysticalEssence);
				}
				if (giftMessageModel.adamantineBar > 0)
				{
					lootSet.AddComponent(ComponentType.AdamantineBar, giftMessageModel.adamantineBar);
				}
				if (giftMessageModel.arcaneShard > 0)
				{
					lootSet.AddComponent(ComponentType.ArcaneShard, giftMessageModel.arcaneShard);
				}
				if (giftMessageModel.celestialOrb > 0)
				{
					lootSet.AddComponent(ComponentType.CelestialOrb, giftMessageModel.celestialOrb);
				}
				if (giftMessageModel.voidCore > 0)
				{
					lootSet.AddComponent(ComponentType.VoidCore, giftMessageModel.voidCore);
				}
				if (giftMessageModel.guildMarks > 0)
				{
					lootSet.AddGuildMarks(giftMessageModel.guildMarks);
				}
				foreach (GiftUnitQtyModel soulStone in giftMessageModel.soulStones)
				{
					// Quantities and levels are cast to int for the loot calls.
					lootSet.AddSoulStone(soulStone.unitCode, (int)soulStone.qty);
				}
				foreach (GiftUnitQtyModel heroScroll in giftMessageModel.heroScrolls)
				{
					lootSet.AddRandomHeroSkillScroll(heroScroll.unitCode, SkillScrollType.Standard, (int)heroScroll.qty);
				}
				foreach (GiftUnitQtyModel heroAncientScroll in giftMessageModel.heroAncientScrolls)
				{
					lootSet.AddRandomHeroSkillScroll(heroAncientScroll.unitCode, SkillScrollType.Ancient, (int)heroAncientScroll.qty);
				}
				foreach (GiftWeaponModel weapon in giftMessageModel.weapons)
				{
					lootSet.AddWeapon(weapon.weaponCode, (int)weapon.level);
				}
				foreach (GiftArmorSetModel armorSet in giftMessageModel.armorSets)
				{
					lootSet.AddArmorSet(armorSet.armorSet, (int)armorSet.level);
				}
				foreach (GiftUnitLevelModel monster in giftMessageModel.monsters)
				{
					lootSet.AddMonster(monster.unitCode, (int)monster.level);
				}
				foreach (GiftUnitLevelModel machine in giftMessageModel.machines)
				{
					lootSet.AddDefense(machine.unitCode, (int)machine.level);
				}
				if (giftMessageModel.skillPoints > 0)
				{
					lootSet.AddSkillPoints(giftMessageModel.skillPoints);
				}
				if (giftMessageModel.battleKeys > 0)
				{
					lootSet.AddBattleKeys(giftMessageModel.battleKeys);
				}
				if (giftMessageModel.towerTickets > 0)
				{
					lootSet.AddWizardTowerTickets(giftMessageModel.towerTickets);
				}
				if (giftMessageModel.battleChestCommon > 0)
				{
					lootSet.AddBattleChest(BattleChestRarity.Common, giftMessageModel.battleChestCommon);
				}
				if (giftMessageModel.battleChestRare > 0)
				{
					lootSet.AddBattleChest(BattleChestRarity.Rare, giftMessageModel.battleChestRare);
				}
				if (giftMessageModel.battleChestEpic > 0)
				{
					lootSet.AddBattleChest(BattleChestRarity.Epic, giftMessageModel.battleChestEpic);
				}
				if (giftMessageModel.catacombMaps > 0)
				{
					lootSet.AddCatacombMaps(giftMessageModel.catacombMaps);
				}
				foreach (GiftUnitSkinModel skin in giftMessageModel.skins)
				{
					lootSet.AddSkin(skin.unitCode, skin.skinCode);
				}
				foreach (GiftBoosterModel booster in giftMessageModel.boosters)
				{
					// Each booster passes its stored combine type, rarity and level together with
					// its quantity.
					lootSet.AddItemBooster(booster.booster.combineType, booster.booster.rarity, booster.booster.level, booster.qty);
				}
				foreach (GiftPotionModel potion in giftMessageModel.potions)
				{
					lootSet.AddPotions(potion.potionType, potion.rarity, potion.qty);
				}
				// Any exception from parsing jsonRewards or importing it is swallowed. The gift is
				// still mailed with everything already added to the loot set.
				SimpleJSON.JSONNode jSONNode = null;
				try
				{
					jSONNode = SimpleJSON.JSON.Parse(giftMessageModel.jsonRewards);
					LootImporterUtil.ParseLootJSON(jSONNode, lootSet);
				}
				catch
				{
				}
				// Everything from one message goes into a single mail titled Gift, with the
				// payload's message as its text.
				BaseMail baseMail = new BaseMail();
				baseMail.Init("Gift", giftMessageModel.message, lootSet);
				global::Secure.PlayerProfile.Instance.mailbox.AddRewardMail(baseMail);
				// The spending report runs only after the mail has been added, and only for
				// messages that parsed.
				if (giftMessageModel.dummyPurchase > 0f)
				{
					Renromex.Framework.Utils.NKDontDestroySingleton<Renromex.Framework.ThingToSaveSpendingAndMissions>.getSingleton().MoneySpent(giftMessageModel.dummyPurchase);
				}
			}
			// This runs outside the parse check, so a payload that fails to parse is still marked
			// as received and is not tried again.
			giftsReceived.Add(messages[i].id);
		}
	}
}
