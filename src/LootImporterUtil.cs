/*
 * Turns reward text into entries on a LootSet. There are three entry points: a string dictionary,
 * a SimpleJSON object, or one comma-separated string of "name: values". Each splits values on
 * spaces and passes a lowercased field name plus the value tokens to AddLoot. AddLoot accepts
 * several spellings of each reward kind and calls the matching LootSet method. SortLoot runs after
 * the entries are added. Unknown names are logged, but a missing token or a bad number throws from
 * array indexing, int.Parse or Enum.Parse.
 */
using System;
using System.Linq;
using System.Xml.XPath;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;

public class LootImporterUtil
{
	private static Dictionary<string, int> btm;

	public static void ParseLootSKU(Dictionary<string, string> rewards, LootSet ls)
	{
		foreach (string rewardName in rewards.Keys)
		{
			string key = rewardName.ToLower();
			// Metadata keys are skipped; otherwise AddLoot would log them as unknown types.
			if (key == "guildmarksrequired" || key == "icon" || key == "description")
			{
				continue;
			}
			string rewardValue = rewards[rewardName];
			rewardValue = rewardValue.Trim();
			// Tokens are separated by single spaces, so "Rare 5 3" becomes three tokens. A doubled
			// space produces an empty token, which int.Parse rejects.
			string[] parts = rewardValue.Split(" ".ToCharArray());
			for (int i = 0; i < parts.Length; i++)
			{
				parts[i] = parts[i].Trim();
			}
			// Each booster token keeps only its text between the first and any second colon, so
			// "x:5" becomes "5". A token with no colon throws.
			if (key.Contains("booster"))
			{
				for (int j = 0; j < parts.Length; j++)
				{
					parts[j] = parts[j].Split(":".ToCharArray())[1];
				}
			}
			// A first token that is empty, "0", "name" or "none" means no reward, and the key is
			// skipped. Unlike the key, this check is case-sensitive.
			if (!(parts[0] == string.Empty) && !(parts[0] == "0") && !(parts[0] == "name") && !(parts[0] == "none"))
			{
				LootImporterUtil.AddLoot(key, parts, ls);
			}
		}
		ls.SortLoot();
	}

	public static void ParseLootJSON(SimpleJSON.JSONNode rewards, LootSet ls)
	{
		// The cast throws if rewards is not a JSON object. From here on the steps match
		// ParseLootSKU.
		SimpleJSON.JSONClass jsonclass = (SimpleJSON.JSONClass)rewards;
		foreach (string rewardName in jsonclass.ChildNames)
		{
			string key = rewardName.ToLower();
			if (key == "guildmarksrequired" || key == "icon" || key == "description")
			{
				continue;
			}
			// Each value is read through SimpleJSON's string conversion, so numeric JSON values
			// arrive as text too.
			string rewardValue = (string)jsonclass[rewardName];
			rewardValue = rewardValue.Trim();
			string[] parts = rewardValue.Split(" ".ToCharArray());
			for (int i = 0; i < parts.Length; i++)
			{
				parts[i] = parts[i].Trim();
			}
			if (key.Contains("booster"))
			{
				for (int j = 0; j < parts.Length; j++)
				{
					parts[j] = parts[j].Split(":".ToCharArray())[1];
				}
			}
			if (!(parts[0] == string.Empty) && !(parts[0] == "0") && !(parts[0] == "name") && !(parts[0] == "none"))
			{
				LootImporterUtil.AddLoot(key, parts, ls);
			}
		}
		ls.SortLoot();
	}

	public static void ParseLoot(string loot, LootSet ls)
	{
		loot = loot.Trim();
		// Empty or whitespace-only input adds nothing and returns before SortLoot.
		if (loot.Length == 0)
		{
			return;
		}
		// Entries are comma-separated: "gold: 500, randomweapon: Rare 2" gives field gold with
		// [500] and field randomweapon with [Rare, 2].
		string[] entries = loot.Split(",".ToCharArray());
		for (int i = 0; i < entries.Length; i++)
		{
			string entry = entries[i].Trim();
			string[] fieldParts = entry.Split(":".ToCharArray());
			string fieldName = fieldParts[0];
			fieldName = fieldName.ToLower();
			// Lowercasing and removing spaces lets "Steel Bar" match steelbar.
			fieldName = fieldName.Replace(" ", string.Empty);
			// An entry with no colon is logged and skipped, and the rest still load.
			if (fieldParts.Length < 2)
			{
				UnityEngine.Debug.LogError("No second part after colon for " + entry);
				continue;
			}
			// Only the text between the first and second colon is used. Unlike the other entry
			// points, there is no booster colon stripping and no "none" or "0" filtering here.
			fieldParts[1] = fieldParts[1].Trim();
			string[] param = fieldParts[1].Split(" ".ToCharArray());
			for (int j = 0; j < param.Length; j++)
			{
				param[j] = param[j].Trim();
			}
			LootImporterUtil.AddLoot(fieldName, param, ls);
		}
		ls.SortLoot();
	}

	private static void AddLoot(string fieldName, string[] param, LootSet ls)
	{
		string text = fieldName;
		// The case labels are lowercase, and tokens are positional per kind. Some kinds need two
		// or more tokens and throw if fewer are given.
		switch (text)
		{
		case "ancientskillscroll":
		case "ancientskillscrolls":
			ls.AddFixedSkillScroll(SkillScrollType.Ancient, SkillCodeParser.Parse(param[0]));
			break;
		case "skillscroll":
		case "skillscrolls":
			ls.AddFixedSkillScroll(SkillScrollType.Standard, SkillCodeParser.Parse(param[0]));
			break;
		case "randomskillscroll":
		case "randomskillscrolls":
			// Random scrolls take a count as their only token.
			ls.AddRandomSkillScroll(SkillScrollType.Standard, int.Parse(param[0]));
			break;
		case "randomancientskillscroll":
		case "randomancientskillscrolls":
			ls.AddRandomSkillScroll(SkillScrollType.Ancient, int.Parse(param[0]));
			break;
		case "herorandomskillscroll":
		case "herorandomskillscrolls":
			// Hero-specific random scrolls take a unit code first and then a count.
			ls.AddRandomHeroSkillScroll(UnitCodeParser.Parse(param[0], true), SkillScrollType.Standard, int.Parse(param[1]));
			break;
		case "herorandomancientskillscroll":
		case "herorandomancientskillscrolls":
			ls.AddRandomHeroSkillScroll(UnitCodeParser.Parse(param[0], true), SkillScrollType.Ancient, int.Parse(param[1]));
			break;
		case "trainingpoints":
		case "tp":
			ls.AddTrainingPoints(int.Parse(param[0]), 0);
			break;
		case "artisanpoint":
		case "artisanpoints":
		case "ap":
			ls.AddArtisanTrainingPoints(int.Parse(param[0]), 0);
			break;
		case "keeperxp":
			ls.AddKeeperXP(int.Parse(param[0]));
			break;
		case "hero":
			ls.AddHero(UnitCodeParser.Parse(param[0], true));
			break;
		case "starterhero":
			ls.AddStarterHero(UnitCodeParser.Parse(param[0], true), int.Parse(param[1]));
			break;
		case "heroportal":
		case "heroportals":
		case "portal":
		case "portals":
		case "portalstone":
		case "portalstones":
			ls.AddHeroPortal(HeroRewardType.HeroPrison, int.Parse(param[0]));
			break;
		case "goldenheroportal":
		case "goldenheroportals":
		case "goldenportal":
		case "goldenportals":
		case "goldenportalstone":
		case "goldenportalstones":
			ls.AddHeroPortal(HeroRewardType.GoldHeroPrison, int.Parse(param[0]));
			break;
		case "soulstone":
		case "soulstones":
			// A soul stone defaults to quantity 1 when no second token is given. Defense, monster,
			// weapon and armor pass 0 in that case.
			if (param.Length > 1)
			{
				ls.AddSoulStone(UnitCodeParser.Parse(param[0], true), int.Parse(param[1]));
			}
			else
			{
				ls.AddSoulStone(UnitCodeParser.Parse(param[0], true), 1);
			}
			break;
		case "defense":
		case "defenses":
			if (param.Length > 1)
			{
				ls.AddDefense(UnitCodeParser.Parse(param[0], true), int.Parse(param[1]));
			}
			else
			{
				ls.AddDefense(UnitCodeParser.Parse(param[0], true), 0);
			}
			break;
		case "monster":
		case "monsters":
			if (param.Length > 1)
			{
				ls.AddMonster(UnitCodeParser.Parse(param[0], true), int.Parse(param[1]));
			}
			else
			{
				ls.AddMonster(UnitCodeParser.Parse(param[0], true), 0);
			}
			break;
		case "weapon":
		{
			WeaponCode w = WeaponCodeParser.Parse(param[0], true);
			if (param.Length > 1)
			{
				ls.AddWeapon(w, int.Parse(param[1]));
			}
			else
			{
				ls.AddWeapon(w, 0);
			}
			break;
		}
		case "armorset":
		case "armor":
		{
			ArmorSetCode g = ArmorSetCodeParser.Parse(param[0], true);
			if (param.Length > 1)
			{
				ls.AddArmorSet(g, int.Parse(param[1]));
			}
			else
			{
				ls.AddArmorSet(g, 0);
			}
			break;
		}
		case "armorsetrecipe":
			// Recipe rewards are recognized but only logged; nothing is added.
			UnityEngine.Debug.LogError("Invalid type: armorsetrecipe");
			break;
		case "weaponrecipe":
			UnityEngine.Debug.LogError("Invalid type: weaponrecipe");
			break;
		case "skillpoints":
		case "sp":
			ls.AddSkillPoints(int.Parse(param[0]));
			break;
		case "gold":
			ls.AddGold(int.Parse(param[0]), 0);
			break;
		case "gem":
		case "gems":
		// All three spellings map to the same platinum reward.
		case "platinum":
			ls.AddPlatinum(int.Parse(param[0]));
			break;
		case "food":
			ls.AddFood(int.Parse(param[0]));
			break;
		case "towerticket":
		case "towertickets":
		case "wizardtowerticket":
		case "wizardtowertickets":
			ls.AddWizardTowerTickets(int.Parse(param[0]));
			break;
		case "guildmark":
		case "guildmarks":
			ls.AddGuildMarks(int.Parse(param[0]));
			break;
		case "hardwood":
		case "hardwoods":
			ls.AddComponent(ComponentType.Hardwood, int.Parse(param[0]));
			break;
		case "steelbar":
		case "steelbars":
			ls.AddComponent(ComponentType.SteelBar, int.Parse(param[0]));
			break;
		case "mysticalessence":
		case "mysticessence":
			ls.AddComponent(ComponentType.MysticalEssence, int.Parse(param[0]));
			break;
		case "adamantinebar":
		case "adamantinebars":
			ls.AddComponent(ComponentType.AdamantineBar, int.Parse(param[0]));
			break;
		case "arcaneshard":
		case "arcaneshards":
			ls.AddComponent(ComponentType.ArcaneShard, int.Parse(param[0]));
			break;
		case "celestialorb":
		case "celestialorbs":
			ls.AddComponent(ComponentType.CelestialOrb, int.Parse(param[0]));
			break;
		case "voidcore":
		case "voidcores":
			ls.AddComponent(ComponentType.VoidCore, int.Parse(param[0]));
			break;
		case "guildshopresourcepack":
		case "guildshopresourcespack":
		case "guildshopresourcepacks":
			ls.AddGuildShopResourcePack(int.Parse(param[0]));
			break;
		case "battlekey":
		case "battlekeys":
			ls.AddBattleKeys(int.Parse(param[0]));
			break;
		case "skilltome":
			ls.AddSkillTomes(int.Parse(param[0]));
			break;
		case "goldm":
		case "goldmulti":
		case "goldmultiplier":
			// Multipliers take the multiplier kind first, as an enum name with case ignored, and
			// the integer second. They are passed to LootSet in the reverse order.
			ls.AddGoldMultiplier(int.Parse(param[1]), (LootTypeMultiplier)Enum.Parse(typeof(LootTypeMultiplier), param[0], true));
			break;
		case "trainingpointsm":
		case "trainingpointsmulti":
		case "trainingpointsmultiplier":
			ls.AddTrainingPointsMultiplier(int.Parse(param[1]), (LootTypeMultiplier)Enum.Parse(typeof(LootTypeMultiplier), param[0], true));
			break;
		case "artisanpointsm":
		case "artisanpointsmulti":
		case "artisanpointsmultiplier":
			ls.AddArtisanPointsMultiplier(int.Parse(param[1]), (LootTypeMultiplier)Enum.Parse(typeof(LootTypeMultiplier), param[0], true));
			break;
		case "randomlootdrop":
			ls.AddRandomAdventureLoot(int.Parse(param[0]));
			break;
		case "weaponbooster":
		case "weaponboosters":
			// Each booster kind goes through AddBoosters with the menu type it maps to.
			LootImporterUtil.AddBoosters(CombineMenuType.Weapons, param, ls);
			break;
		case "armorbooster":
		case "armorboosters":
			LootImporterUtil.AddBoosters(CombineMenuType.Armor, param, ls);
			break;
		case "monsterbooster":
		case "monsterboosters":
			LootImporterUtil.AddBoosters(CombineMenuType.Monsters, param, ls);
			break;
		case "machinebooster":
		case "machineboosters":
			LootImporterUtil.AddBoosters(CombineMenuType.Defenses, param, ls);
			break;
		case "catacombmap":
		case "catacombsmap":
		case "catacombsmaps":
			ls.AddCatacombMaps(int.Parse(param[0]));
			break;
		case "epicpotion":
			LootImporterUtil.AddPotion(Rarity.Epic, param, ls);
			break;
		case "superrarepotion":
			LootImporterUtil.AddPotion(Rarity.SuperRare, param, ls);
			break;
		case "rarepotion":
			LootImporterUtil.AddPotion(Rarity.Rare, param, ls);
			break;
		case "uncommonpotion":
			LootImporterUtil.AddPotion(Rarity.Uncommon, param, ls);
			break;
		case "commonpotion":
			LootImporterUtil.AddPotion(Rarity.Common, param, ls);
			break;
		case "commonbattlechest":
			ls.AddBattleChest(BattleChestRarity.Common, int.Parse(param[0]));
			break;
		case "rarebattlechest":
			ls.AddBattleChest(BattleChestRarity.Rare, int.Parse(param[0]));
			break;
		case "epicbattlechest":
			ls.AddBattleChest(BattleChestRarity.Epic, int.Parse(param[0]));
			break;
		case "mysterypotions":
		{
			// Needs six tokens in fixed order: product ID, quantity, then the minimum counts for
			// uncommon, rare, super rare and epic.
			int productID = int.Parse(param[0]);
			int qty = int.Parse(param[1]);
			int minUncommonQty = int.Parse(param[2]);
			int minRareQty = int.Parse(param[3]);
			int minSuperRareQty = int.Parse(param[4]);
			int minEpicQty = int.Parse(param[5]);
			ls.AddMysteryPotion(productID, qty, minUncommonQty, minRareQty, minSuperRareQty, minEpicQty);
			break;
		}
		case "randomweapon":
		{
			// Random gear takes a rarity name, with case ignored, then an integer passed as the
			// second argument.
			Rarity rarityFixed = (Rarity)Enum.Parse(typeof(Rarity), param[0], true);
			ls.AddRandomWeapon(rarityFixed, int.Parse(param[1]));
			break;
		}
		case "randomarmor":
		{
			Rarity rarityFixed = (Rarity)Enum.Parse(typeof(Rarity), param[0], true);
			ls.AddRandomArmor(rarityFixed, int.Parse(param[1]));
			break;
		}
		case "randomdefense":
		case "randomdefence":
		{
			Rarity rarityFixed = (Rarity)Enum.Parse(typeof(Rarity), param[0], true);
			ls.AddRandomDefense(rarityFixed, int.Parse(param[1]));
			break;
		}
		case "randommonster":
		{
			Rarity rarityFixed = (Rarity)Enum.Parse(typeof(Rarity), param[0], true);
			ls.AddRandomMonster(rarityFixed, int.Parse(param[1]));
			break;
		}
		default:
			// An unrecognized key is logged and ignored, so the remaining entries still load.
			UnityEngine.Debug.LogError("Unknown type: " + fieldName);
			break;
		}
	}

	private static void AddPotion(Rarity rarity, string[] param, LootSet ls)
	{
		// The potion type is always None; only the rarity and the first token are used.
		PotionType potionFixed = PotionType.None;
		ls.AddPotions(potionFixed, rarity, int.Parse(param[0]));
	}

	private static void AddBoosters(CombineMenuType type, string[] param, LootSet ls)
	{
		// Tokens are read in the order rarity, level, quantity; fewer than three throws.
		Rarity rarity = RarityParser.Parse(param[0], true);
		int level = int.Parse(param[1]);
		int qty = int.Parse(param[2]);
		ls.AddItemBooster(type, rarity, level, qty);
	}

	private static void AddRewardSetComponents(LootSet rs, string chestReward)
	{
		// Expects the quantity first and then the type, as in "5 SteelBar". A type name written as
		// several words is cut to its first word by the split.
		string[] parts = chestReward.Split(" ".ToCharArray());
		ComponentType type = ComponentTypeParser.Parse(parts[1]);
		int quantity = int.Parse(parts[0]);
		rs.AddComponent(type, quantity);
	}
}
