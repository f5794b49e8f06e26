/*
 * Keeps the game's definition lists (units, skills, gear, campaigns, shop items, tips, catacomb
 * rulesets and more) in one ScriptableObject and answers lookups and random picks over them. Most
 * lookups scan a list in order and return the first match or null. Units and skills also have
 * dictionaries that are built on first access and then kept in private fields. Random picks use
 * UnityEngine.Random and either filter a candidate list first or reroll recursively until an
 * excluded value is avoided. The drop and hero-roll helpers combine rarity, droppable flags, level
 * ranges and the heroes the player profile already owns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataDefAsset : ScriptableObject
{
	public List<UnitAsset> heroes;
	public List<UnitAsset> monsters;
	public List<UnitAsset> defenses;
	public List<SkillAsset> _skills;
	public List<WeaponAsset> weapons;
	public List<ArmorSetAsset> armorSets;

	public List<CampaignAsset> campaigns;
	public TutorialDef tutorial;

	public List<ShopItemDef> shopItems;
	public List<HeroPackDef> heroPacks;

	public HeroicData heroicData;

	public TowerDef tower;

	public List<ComponentDef> components;

	public List<UpgradeDef> upgrades;
	public FormulasDef formulas;

	public List<BackgroundDef> backgrounds;
	public LootFormulaDef loot;

	public QuestsDef quests;
	public EnchantingDef enchanting;

	public List<TipDef> tips;

	public HeroLootDef heroLoot;
	public List<CatacombComboDef> catacombCombos;
	public List<CatacombRuleset> catacombRulesets;

	public WizardsChosenDef wizardsChosen;

	public List<UnitSkinDef> unitSkinDefs;

	// Private cached objects
	private GlobalAssets _globalAssets;
	/// <summary>
	/// Built from _skills by the Skills getter on first read. Changes made to _skills after that
	/// are not reflected in it.
	/// </summary>
	private Dictionary<SkillCode, SkillAsset> _skillsD;


	/// <summary>
	/// Picks uniformly from catacombRulesets. If the pick has the same type as lastType, it rolls
	/// again recursively, so consecutive rulesets differ in type.
	/// </summary>
	public CatacombRuleset RollRandomRuleset(CatacombRulesetType lastType)
	{
		CatacombRuleset ret = catacombRulesets[UnityEngine.Random.Range(0, catacombRulesets.Count)];
		if (ret.type == lastType) { return RollRandomRuleset(lastType); }
		return ret;
	}


	/// <summary>
	/// Rulesets of type GrievousWounds, Shielded or Tough are kept out of wizard tower rolls.
	/// </summary>
	public bool IsValidWizardTowerRuleset(CatacombRulesetType type)
	{
		return type != CatacombRulesetType.GrievousWounds
			&& type != CatacombRulesetType.Shielded
			&& type != CatacombRulesetType.Tough;
	}
	/// <summary>
	/// Unlike RollRandomRuleset, this builds the candidate list first and then picks once.
	/// Candidates must be valid for the wizard tower and must not be of lastType, so no reroll is
	/// needed.
	/// </summary>
	public CatacombRuleset RollRandomWizardTowerRuleset(CatacombRulesetType lastType)
	{
		List<CatacombRuleset> rulesets = new List<CatacombRuleset>();
		foreach (CatacombRuleset ruleset in catacombRulesets)
		{
			if (IsValidWizardTowerRuleset(ruleset.type) && ruleset.type != lastType)
			{
				rulesets.Add(ruleset);
			}
		}

		CatacombRuleset ret = rulesets[UnityEngine.Random.Range(0, rulesets.Count)];
		return ret;
	}

	public CatacombRuleset GetCatacombRuleset(CatacombRulesetType type)
	{
		foreach (CatacombRuleset ruleset in catacombRulesets)
		{
			if (ruleset.type == type)
			{
				return ruleset;
			}
		}
		return null;
	}


	/// <summary>
	/// Candidates are the combos whose inclusive minLevel..maxLevel range contains advLevel, and
	/// one of them is picked uniformly.
	/// </summary>
	public CatacombComboDef RollCatacombCombo(int advLevel)
	{
		List<CatacombComboDef> possibleCombos = new List<CatacombComboDef>();
		for (int i = 0; i < catacombCombos.Count; i++)
		{
			CatacombComboDef combo = catacombCombos[i];
			if (advLevel >= combo.minLevel && advLevel <= combo.maxLevel)
			{
				possibleCombos.Add(combo);
			}
		}

		// When no range matches, the fallback treats the list as ordered by level, using the first
		// entry's minLevel and the last entry's maxLevel as bounds. With combos 1-5 and 8-12,
		// advLevel 0 returns the first, 15 returns the last, and 6 falls between the ranges and
		// returns null.
		if (possibleCombos.Count == 0)
		{
			int minLevel = catacombCombos[0].minLevel;
			int maxLevel = catacombCombos[catacombCombos.Count-1].maxLevel;
			if (advLevel < minLevel)
			{
				return catacombCombos[0];
			}
			else if (advLevel > maxLevel)
			{
				return catacombCombos[catacombCombos.Count-1];
			}
			else
			{
				return null;
			}
		}
		
		int rand = UnityEngine.Random.Range(0, possibleCombos.Count);
		return possibleCombos[rand];
	}




	/// <summary>
	/// Loads GlobalAssets through ResourcesHelper while the cached value is null; once it is set,
	/// this method and the globalAssets property reuse it.
	/// </summary>
	public GlobalAssets GetGlobalAssets()
	{
		if (_globalAssets == null)
		{
			_globalAssets = ResourcesHelper.Load<GlobalAssets>("GlobalAssets");
		}

		return _globalAssets;
	}
	public GlobalAssets globalAssets { get { return GetGlobalAssets(); } }


	// Hashmap Lazy Loaders
	public Dictionary<SkillCode, SkillAsset> Skills
	{
		// Builds the code-to-skill map once. If two skills share a skillCode, the later one in
		// _skills wins.
		get
		{
			if (_skillsD == null)
			{
				_skillsD = new Dictionary<SkillCode, SkillAsset>();
				foreach (SkillAsset skill in _skills)
				{
					_skillsD[skill.skillCode] = skill;
				}
			}
			return _skillsD;
		}
	}

	/// <summary>
	/// NonSerialized keeps this cache out of the asset's saved data; it is filled on the first read
	/// of Units.
	/// </summary>
	[NonSerialized]
	private Dictionary<UnitCode, UnitAsset> _units;

	public Dictionary<UnitCode, UnitAsset> Units
	{
		get
		{
			// Fills heroes, then monsters, then defenses, so a code found in several lists maps to
			// the last one added: a defense over a monster over a hero. GetEditorUnit searches in
			// the opposite order and returns the hero for such a code.
			if (_units == null)
			{
				_units = new Dictionary<UnitCode, UnitAsset>();
				foreach (UnitAsset unit in heroes)
				{
					_units[unit.unitCode] = unit;
				}
				foreach (UnitAsset unit in monsters)
				{
					_units[unit.unitCode] = unit;
				}
				foreach (UnitAsset unit in defenses)
				{
					_units[unit.unitCode] = unit;
				}
			}
			return _units;
		}
	}

	public UpgradeDef GetUpgrade(UpgradeType upgradeType)
	{
		foreach (UpgradeDef upgradeDef in upgrades)
		{
			if (upgradeDef.upgradeType == upgradeType) { return upgradeDef; }
		}
		return null;
	}

	// Used for in-game ShopItemData loading
	public ShopItemDef GetShopItem(int id)
	{
		foreach (ShopItemDef item in shopItems)
		{
			if (item.uid == id)
			{
				return item;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the first shop item flagged as a sale whose saleBaseItemID points at the given base
	/// item.
	/// </summary>
	public ShopItemDef GetShopSaleItem(int baseItemID)
	{
		foreach (ShopItemDef item in shopItems)
		{
			if (item.isSaleItem && item.saleBaseItemID == baseItemID)
			{
				return item;
			}
		}

		return null;
	}

	/// <summary>
	/// Among packs whose rarity equals the hero's, starts from the first and switches to a later
	/// pack when the hero's soulLevel meets its starLevelReq and that requirement is higher than
	/// the current pick's, or likewise for keeperLevel against keeperLevelReq. Example: current
	/// pick star 2/keeper 10, candidate star 3/keeper 20, soulLevel 3, keeperLevel 12. The star
	/// test passes, so the candidate is taken even though its keeper requirement is not met.
	/// </summary>
	public int GetAnAvailableHeroPack(Hero forHero, int keeperLevel)
	{
		HeroPackDef output = null;

		foreach (HeroPackDef def in heroPacks)
		{
			if (def.rarity == forHero.Rarity)
			{
				if (output == null)
				{
					output = def;
				}
				else
				{
					if ((forHero.soulLevel >= def.starLevelReq && def.starLevelReq > output.starLevelReq) ||
						(keeperLevel >= def.keeperLevelReq && def.keeperLevelReq > output.keeperLevelReq))
					{
						output = def;
					}
				}
			}
		}

		if (output == null) { Debug.LogWarning("No Hero Pack found, this should not be possible..."); }

		return output.shopItemID;
	}

	public TipDef GetTip(int id)
	{
		foreach (TipDef tip in tips)
		{
			if (tip.uid == id) { return tip; }
		}
		return null;
	}

	/// <summary>
	/// Includes tips whose unlockLevel is at or below keeperLevel, keeping list order.
	/// </summary>
	public List<TipDef> GetUnlockedTips(int keeperLevel)
	{
		List<TipDef> output = new List<TipDef>();
		foreach (TipDef tip in tips)
		{
			if (tip.unlockLevel <= keeperLevel) { output.Add(tip); }
		}
		return output;
	}

	/// <summary>
	/// Dictionary does not guarantee the order of Units.Values, so when several units carry the
	/// skill, do not rely on which one is returned.
	/// </summary>
	public UnitAsset GetUnitWithSkill(SkillCode skillCode)
	{
		foreach (UnitAsset unit in Units.Values)
		{
			SkillAsset skill = unit.GetSkill(skillCode);
			if (skill != null)
			{
				return unit;
			}
		}

		return null;
	}


	// Get random pvp background
	public BackgroundType GetRandomPvPBackground()
	{
        // Picks uniformly and rerolls recursively whenever the pick is one of the seven excluded
        // background types.
        BackgroundDef def = backgrounds[UnityEngine.Random.Range(0, backgrounds.Count)];
        if ( def.backgroundType == BackgroundType.Tower
            || def.backgroundType == BackgroundType.WizardsTower
            || def.backgroundType == BackgroundType.FirstTimeCaravanRescue
            || def.backgroundType == BackgroundType.TheMaw
            || def.backgroundType == BackgroundType.TheMawEnd
            || def.backgroundType == BackgroundType.FireyPit
            || def.backgroundType == BackgroundType.BossArena)
        {
            return GetRandomPvPBackground();
        }
        else
        {
            return def.backgroundType;
        }
	}

	public BackgroundDef GetBackground(BackgroundType backgroundType)
	{
		// Random is resolved to a random PvP background, and the method recurses with that
		// concrete type.
		if (backgroundType == BackgroundType.Random)
		{
			backgroundType = GetRandomPvPBackground();
			return GetBackground(GetRandomPvPBackground());
		}

		foreach (BackgroundDef tmp in backgrounds)
		{
			if (tmp.backgroundType == backgroundType)
			{
				return tmp;
			}
		}
		return null;
	}


	// WEAPONS
	public WeaponAsset GetWeapon(WeaponCode weaponCode)
	{
		foreach (WeaponAsset weapon in weapons)
		{
			if (weapon.code == weaponCode)
			{
				return weapon;
			}
		}

		return null;
	}

	/// <summary>
	/// Keeps weapons that are droppable, match isSpecial exactly, pass InLevelRange for level and
	/// have exactly the given rarity.
	/// </summary>
	public List<WeaponAsset> GetDroppableWeapon(int level, bool isSpecial, Rarity rarity)
	{
		List<WeaponAsset> outlist = new List<WeaponAsset>();
		foreach (WeaponAsset weapon in weapons)
		{
			if (weapon.droppable == true &&
				weapon.special == isSpecial &&
				weapon.InLevelRange(level) &&
				weapon.rarity == rarity)
			{
				outlist.Add(weapon);
			}
		}
		return outlist;
	}

	/// <summary>
	/// FindAll returns new lists. The defense and monster variants below also require droppable,
	/// while the weapon and armor variants filter on rarity alone.
	/// </summary>
	public List<WeaponAsset> GetWeaponsOfRarity(Rarity rarity)
	{
		return weapons.FindAll(weapon => weapon.rarity == rarity);
	}

	public List<ArmorSetAsset> GetArmorsOfRarity(Rarity rarity)
	{
		return armorSets.FindAll(armor => armor.rarity == rarity);
	}

	public List<UnitAsset> GetDroppableDefensesOfRarity(Rarity rarity)
	{
		return defenses.FindAll(defense => defense.rarity == rarity && defense.droppable);
	}

	public List<UnitAsset> GetDroppableMonstersOfRarity(Rarity rarity)
	{
		return monsters.FindAll(monster => monster.rarity == rarity && monster.droppable);
	}

    /** ARMO SETS */
	public List<ArmorSetAsset> GetDroppableArmorSet(int level, bool isSpecial,
	                                                Rarity rarity)
	{
		// Applies the same four filters as GetDroppableWeapon, here to armor sets.
		List<ArmorSetAsset> outlist = new List<ArmorSetAsset>();
		foreach (ArmorSetAsset set in armorSets)
		{
			if (set.droppable == true &&
				set.special == isSpecial &&
				set.InLevelRange(level) &&
			    set.rarity == rarity)
			{
				outlist.Add(set);
			}
		}
		return outlist;
	}


	// Crafter
	public List<WeaponAsset> GetAllCraftableWeapons()
	{
		// The crafter lists keep only entries flagged craftable, in list order.
		List<WeaponAsset> output = new List<WeaponAsset>();
		foreach (WeaponAsset weapon in weapons)
		{
			if (weapon.craftable) { output.Add(weapon); }
		}
		return output;
	}
	public List<ArmorSetAsset> GetAllCraftableArmor()
	{
		List<ArmorSetAsset> output = new List<ArmorSetAsset>();
		foreach (ArmorSetAsset armor in armorSets)
		{
			if (armor.craftable) { output.Add(armor); }
		}
		return output;
	}
	public List<UnitAsset> GetAllCraftableDefences()
	{
		List<UnitAsset> output = new List<UnitAsset>();
		foreach (UnitAsset defence in defenses)
		{
			if (defence.craftable) { output.Add(defence); }
		}
		return output;
	}


	// Units
	private UnitAsset GetEditorUnit(UnitCode unitCode, List<UnitAsset> units)
	{
		// A null entry logs an error naming the searched code and is skipped, so one empty slot
		// does not stop the search.
		foreach (UnitAsset unit in units)
		{
			if (unit == null)
			{
				Debug.LogError("Null unit " + unitCode);
				continue;
			}
			if (unit.unitCode == unitCode)
			{
				return unit;
			}
		}

		return null;
	}

	/// <summary>
	/// Searches the heroes, monsters and defenses lists directly in that order, without the Units
	/// cache; the first list with a match wins.
	/// </summary>
	public UnitAsset GetEditorUnit(UnitCode unitCode)
	{
		UnitAsset unit = GetEditorUnit(unitCode, heroes);

		if (unit == null)
		{
			unit = GetEditorUnit(unitCode, monsters);
		}
		if (unit == null)
		{
			unit = GetEditorUnit(unitCode, defenses);
		}

		return unit;
	}

	public bool HasUnit(UnitCode unitCode)
	{
		return Units.ContainsKey(unitCode);
	}

	/// <summary>
	/// Levels 1 through 10 map to the matching Zaluss codes; any other value, including 0,
	/// negatives and values above 10, gets Zaluss10.
	/// </summary>
	public UnitCode GetBossCode(int bossLevel)
	{
		switch(bossLevel)
		{
		case 1: return UnitCode.Zaluss1;
		case 2: return UnitCode.Zaluss2;
		case 3: return UnitCode.Zaluss3;
		case 4: return UnitCode.Zaluss4;
		case 5: return UnitCode.Zaluss5;
		case 6: return UnitCode.Zaluss6;
		case 7: return UnitCode.Zaluss7;
		case 8: return UnitCode.Zaluss8;
		case 9: return UnitCode.Zaluss9;
		case 10: return UnitCode.Zaluss10;
		default: return UnitCode.Zaluss10;
		}
	}

	/// <summary>
	/// UnitCode.None returns null without logging. Any other missing code logs two errors, the
	/// second with the cache size, and returns null.
	/// </summary>
	public UnitAsset GetUnit(UnitCode unitCode)
	{
		if (unitCode == UnitCode.None) { return null; }

		if (Units.ContainsKey(unitCode) == false)
		{
			Debug.LogError("Unit not found " + unitCode);
			Debug.LogError("Units dictionary in DataDefAsset contains " + Units.Count + " units.");
			return null;
		}

		return Units[unitCode];
	}

	/// <summary>
	/// Returns the backing list itself, not a copy. An unknown type logs an error and returns null.
	/// </summary>
	private List<UnitAsset> GetUnits(UnitType unitType)
	{
		switch (unitType)
		{
		case UnitType.Hero:
			return heroes;
		case UnitType.Monster:
			return monsters;
		case UnitType.Defense:
			return defenses;
		default:
			Debug.LogError("Unknown type " + unitType);
			return null;
		}
	}

	public List<UnitAsset> GetUnitsOfRarity(UnitType unitType, Rarity rarity)
	{
		List<UnitAsset> outlist = new List<UnitAsset>();
		List<UnitAsset> units = GetUnits(unitType);
		foreach (UnitAsset unit in units)
		{
			if (unit.rarity == rarity)
			{
				outlist.Add(unit);
			}
		}
		return outlist;
	}

	/// <summary>
	/// Iterates a copy of campaigns, skips null entries and returns the first campaign with the id.
	/// </summary>
	public CampaignAsset GetCampaign(int id)
	{
		List<CampaignAsset> camps = new List<CampaignAsset>(campaigns);
		foreach (CampaignAsset camp in camps)
		{
			if (camp != null && camp.id == id)
			{
				return camp;
			}
		}

		return null;
	}

	/// <summary>
	/// Scans the adventures of each non-null campaign in order and returns the first with a
	/// matching advId. GetCampaignByAdventureID uses the same scan but returns the owning campaign.
	/// </summary>
	public AdventureDef GetAdventure(int id)
	{
		List<CampaignAsset> camps = new List<CampaignAsset>(campaigns);
		foreach (CampaignAsset camp in camps)
		{
			if (camp != null)
			{
				foreach (AdventureDef adv in camp.adventures)
				{
					if (adv.advId == id) { return adv; }
				}
			}
		}
		return null;
	}

	public CampaignAsset GetCampaignByAdventureID(int adventureId)
	{
		List<CampaignAsset> camps = new List<CampaignAsset>(campaigns);
		foreach (CampaignAsset camp in camps)
		{
			if (camp != null)
			{
				foreach (AdventureDef adv in camp.adventures)
				{
					if (adv.advId == adventureId) { return camp; }
				}
			}
		}
		return null;
	}



	// Armor
	public ArmorSetAsset GetArmorSet(ArmorSetCode armorSetCode)
	{
		foreach (ArmorSetAsset armor in armorSets)
		{
			if (armor.code == armorSetCode)
			{
				return armor;
			}
		}

		return null;
	}

	public List<ArmorSetAsset> GetArmorSetsByType(ArmorClassType type)
	{
		// The local list shadows the armorSets field, so the loop reaches the field through this.
		List<ArmorSetAsset> armorSets = new List<ArmorSetAsset>();

		foreach (ArmorSetAsset set in this.armorSets)
		{
			if (set.armorClass == type)
			{
				armorSets.Add(set);
			}
		}

		return armorSets;
	}

	// Skills
	private SkillAsset GetEditorSkill(SkillCode skillCode, List<UnitAsset> units)
	{
		// Asks each unit for the skill and returns the first non-null result.
		foreach (UnitAsset unit in units)
		{
			SkillAsset skill = unit.GetSkill(skillCode);
			if (skill != null) { return skill; }
		}

		return null;
	}

	/// <summary>
	/// Scans _skills directly rather than the cached Skills map, so it sees the list's current
	/// contents.
	/// </summary>
	public SkillAsset GetEditorSkill(SkillCode skillCode)
	{
		foreach (SkillAsset skill in _skills)
		{
			if (skill.skillCode == skillCode)
			{
				return skill;
			}
		}

		return null;
	}

	/// <summary>
	/// Reads the lazily built Skills map; an unknown code returns null instead of throwing.
	/// </summary>
	public SkillAsset GetSkill(SkillCode skillCode)
	{
		if (!Skills.ContainsKey(skillCode)) { return null; }
		return Skills[skillCode];
	}

	// Weapons
	public List<WeaponAsset> GetWeaponsByWeaponClass(WeaponClassType weaponClass)
	{
		// The local list shadows the weapons field, so the loop reads this.weapons.
		List<WeaponAsset> weapons = new List<WeaponAsset>();
		foreach (WeaponAsset weapon in this.weapons)
		{
			if (weapon.weaponClass == weaponClass)
			{
				weapons.Add(weapon);
			}
		}
		return weapons;
	}

	public ComponentDef GetComponentDef(ComponentType type)
	{
		foreach (ComponentDef comp in components)
		{
			if (comp.componentType == type)
			{
				return comp;
			}
		}

		return null;
	}



	
	// Unit list funcs
	public List<UnitAsset> GetAllHeroes()
	{
		// Returns a new list, so callers can change its membership without altering heroes; the
		// UnitAsset objects themselves are shared.
		return new List<UnitAsset>(heroes);
	}
	public List<UnitAsset> FilterRollableHeroes(List<UnitAsset> units)
	{
		List<UnitAsset> output = new List<UnitAsset>();
		foreach (UnitAsset unit in units)
		{
			if (IsHeroRollable(unit))
			{
				output.Add(unit);
			}
		}
		return output;
	}
	/// <summary>
	/// Heroes not marked questExclusive are always rollable; quest-exclusive heroes are rollable
	/// only when the current player profile already has them.
	/// </summary>
	public bool IsHeroRollable(UnitAsset unit)
	{
		if (!unit.questExclusive) { return true; }

		else
		{
			return Secure.PlayerProfile.Instance.HasHero(unit.unitCode);
		}
	}
	public List<UnitAsset> GetRollableHeroes()
	{
		List<UnitAsset> output = new List<UnitAsset>();
		foreach (UnitAsset unit in heroes)
		{
			if (IsHeroRollable(unit))
			{
				output.Add(unit);
			}
		}
		return output;
	}


	/// <summary>
	/// Keeps droppable units of the given rarity. Heroes then pass only the rollable check and
	/// ignore level range. Other types need adventurelevel within their inclusive
	/// minLevel..maxLevel, so level 5 fits a range of 5-9 but not 6-9.
	/// </summary>
	public List<UnitAsset> GetDroppableUnits(UnitType unitType, Rarity rarity, int adventurelevel)
	{
		List<UnitAsset> outlist = new List<UnitAsset>();
		List<UnitAsset> units = GetUnits(unitType);
		foreach (UnitAsset unit in units)
		{
			if (unit.rarity == rarity)
			{
				if (!unit.droppable) { continue; }

				// Heroes need to do something different (also want to take into account questExclusive heroes)
				if (unit.unitType == UnitType.Hero)
				{
					if (IsHeroRollable(unit))
					{
						outlist.Add(unit);
					}
					continue;
				}

				if (adventurelevel >= unit.minLevel &&
					adventurelevel <= unit.maxLevel)
				{
					outlist.Add(unit);
				}
			}
		}
		return outlist;
	}



	// Unit Skins
	public UnitSkinDef GetUnitSkin(UnitSkin skin)
	{
		foreach (UnitSkinDef def in unitSkinDefs)
		{
			if (def.skin == skin) { return def; }
		}
		return null;
	}
}
