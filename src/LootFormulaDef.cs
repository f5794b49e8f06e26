/*
 * Holds the weight tables for loot and rolls each kind of drop from them: loot category, rarity,
 * equipment, components, units, skill scrolls and recipes. Rarity-based rolls step down one rarity
 * at a time until the data has a candidate, and the skill scroll roll can also step upward. Item
 * levels come from the adventure level with a random downward jitter and are then capped by the
 * player's lord level. Several rolls read or update the player profile singleton, such as owned
 * heroes, skill scroll limits and the chest counter for recipe drops.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class LootFormulaDef
{

	public LootRollTypeWeight[] lootRollTypeWeights;
	public SkillScrollRollWeight[] skillScrollRollWeights;
	public RarityWeight[] skillScrollRarityWeights;
	public ComponentWeight[] componentWeights;
	public EquipmentRollTypeWeight[] equipmentRecipeWeights;
	public EquipmentRollTypeWeight[] equipmentWeights;

	public RarityWeight[] monsterRarityWeights;
	public RarityWeight[] defenseRarityWeights;
	public RarityWeight[] equipmentRarityWeights;
	public DefenseRollTypeWeight[] defenseRollTypeWeights;
	public GoldRollDef goldRoll;
    public List<RecipeDropChanceDef> recipeDropChances;
    
	public int alwaysRollSkillScrollForPartyBeforeLordLevel = 5; // before lordLevel 5, player was not receiving enough skill points. we will always roll skill scroll for the same character till his level 5 so they get a simple flow

	public int cappedLootAdventureLevel = 55;

    /// <summary>
    /// Caps the level at lord level plus three; with lord level 10, a requested 15 becomes 13 and
    /// 12 stays 12.
    /// </summary>
    public int CapItemLevel(int level)
    {

        int cap = (int)Secure.PlayerProfile.Instance.lordLevel + 3;

        if (level > cap)
        {
            return cap;
        }

        return level;
    }
    
	public int RollEquipmentLevel ( int adventureLevel, int minLevel, int maxLevel )
	{
        // Lowers the adventure level by up to 30% and rounds up, so level 20 lands between 14 and
        // 20. Clamping happens before the cap, so CapItemLevel can still return less than
        // minLevel.
        int newLevel = Mathf.CeilToInt ( adventureLevel + adventureLevel * UnityEngine.Random.Range ( -0.3f, 0 ) );
        newLevel = Mathf.Clamp(newLevel, minLevel, maxLevel);

        return CapItemLevel(newLevel);
	}

	public bool IsSkillScrollAncient (int adventureLevel)
	{
		// The chance grows by one percent per level: level 25 gives 25%, and from level 100 the <=
		// test against the inclusive range always succeeds.
		float ancientChance = (float)adventureLevel / 100;
		float rand = UnityEngine.Random.Range (0, 1f);

		return (rand <= ancientChance);
	}

	public SkillScrollType RollSkillScrollType (int adventureLevel)
	{
		return IsSkillScrollAncient(adventureLevel) ? SkillScrollType.Ancient : SkillScrollType.Standard;
	}

	public float GetMonsterChance (Rarity rarity)
	{
		return GetRarityWeight (ref monsterRarityWeights, rarity);
	}

	public float GetDefenseChance (Rarity rarity)
	{
		return GetRarityWeight (ref defenseRarityWeights, rarity);
	}

	public Rarity RollEquipmentRarity ()
	{
		return RollRarity (equipmentRarityWeights);
	}

	public float GetDefenseRollTypeWeight (DefenseRollType rollType)
	{
		foreach (var weight in defenseRollTypeWeights) {
			if (weight.defenseRollType == rollType)
				return weight.weight;
		}
		Debug.LogError ("Value not found " + rollType);
		return -1;
	}

	public float GetSkillScrollChance (Rarity rarity)
	{
		return GetRarityWeight (ref skillScrollRarityWeights, rarity);
	}

	/// <summary>
	/// Returns the weight of the first matching entry, or -1 with an error log when the rarity is
	/// missing.
	/// </summary>
	float GetRarityWeight (ref RarityWeight[] items, Rarity rarity)
	{
		foreach (var weight in items) {
			if (weight.rarity == rarity)
				return weight.weight;
		}
		Debug.LogError ("GetRarityWeight not found " + rarity);
		return -1;
	}

	public float GetEquipmentWeight (EquipmentRollType type)
	{
		foreach (var weight in equipmentWeights) {
			if (weight.equipmentRollType == type)
				return weight.weight;
		}
		Debug.LogError ("Invlaid GetEquipmentWeights");
		return -1;
	}

	
	public DefenseRollType RollDefenseType ()
	{
		// A negative index is logged, but the array access that follows then throws.
		var index = WeightRoll.Roll (defenseRollTypeWeights);
		if (index < 0)
			Debug.LogError ("RollDefenseType not found");
		var defenseRollType = defenseRollTypeWeights[index].defenseRollType;
		return defenseRollType;
	}

	public EquipmentRollType RollEquipmentType ()
	{
		var index = WeightRoll.Roll (equipmentWeights);
		if (index < 0)
			Debug.LogError ("EquipmentRollType not found");
		var equipmentRollType = equipmentWeights[index].equipmentRollType;
		return equipmentRollType;
	}

	Rarity RollRarity (RarityWeight[] rarityWeights)
	{
		var index = WeightRoll.Roll (rarityWeights);
		if (index < 0)
			Debug.LogError ("RollRarity not found");
		var rarity = rarityWeights[index].rarity;
		return  rarity;
	}

	/// <summary>
	/// Rolls a rarity, then steps down toward Common until DataAsset has droppable units of that
	/// type and level; the loop stops at Common even if the list is still empty. For heroes, the
	/// Barbarian is removed unless the profile already owns one. Returns null when nothing remains,
	/// and otherwise picks uniformly.
	/// </summary>
	UnitAsset RollUnit (RarityWeight[] rarityWeights, UnitType unitType, int adventurelevel)
	{
		if (unitType == UnitType.Hero && adventurelevel != -1)
			Debug.LogError ("RollUnit(). Heroes don't support min / max level");
		var dataAsset = DataAsset.Instance; 
		
		var rarity = RollRarity (rarityWeights);
		var tmpRarity = rarity;
		var units = dataAsset.def.GetDroppableUnits (unitType, tmpRarity, adventurelevel);
		while (units.Count == 0) {
			if (tmpRarity == Rarity.Common)
				break;
			tmpRarity--;
			units = dataAsset.def.GetDroppableUnits (unitType, tmpRarity, adventurelevel);
		}
		if (unitType == UnitType.Hero) {
			if (Secure.PlayerProfile.Instance.GetHero (UnitCode.Barbarian) == null) {
				units.Remove (dataAsset.def.GetUnit (UnitCode.Barbarian));
			}
		}
		if (units.Count == 0)
			return null;
		var index = UnityEngine.Random.Range (0, units.Count);
		
		return units [index];
	}

	public UnitAsset RollDefense (int adventurelevel)
	{
		return RollUnit (defenseRarityWeights, UnitType.Defense, adventurelevel);
	}

	public UnitAsset RollMonster (int adventurelevel)
	{
		return RollUnit (monsterRarityWeights, UnitType.Monster, adventurelevel);
	}

	public float GetRollComponentTypeChance (ComponentType type, float advLevel)
	{
		foreach (var weight in componentWeights) {
			if (weight.component == type)
				return weight.GetChance (advLevel);
		}
		Debug.LogError ("Invlaid GetRollComponentTypeChanceRange");
		return 0;
	}

	/// <summary>
	/// Each component gets its own independent roll in array order, and the first success wins.
	/// With chances 0.5 and 0.5, the first component drops 50% of the time, the second 25%, and the
	/// remaining 25% falls back to Hardwood. Negative chances are skipped.
	/// </summary>
	public ComponentType RollComponentType (int adventureLevel)
	{
		foreach (var weight in componentWeights) {
			var chance = weight.GetChance ((float)adventureLevel);
			if (chance >= 0 && UnityEngine.Random.Range (0f, 1f) < chance)
				return weight.component;
		}
		return ComponentType.Hardwood;
	}

	public ComponentWeight RollComponent (int adventureLevel)
	{
		foreach (var weight in componentWeights) {
			var chance = weight.GetChance (adventureLevel);
			if (chance >= 0 && UnityEngine.Random.Range (0f, 1f) < chance)
				return weight;
		}
		// Falls back to the last configured component when every independent roll fails; an empty
		// array throws here.
		return componentWeights [componentWeights.Length - 1];
	}

	/// <summary>
	/// Expects weights that sum to 1, because the running total is compared with a roll in [0, 1];
	/// a shortfall logs an error and returns Common.
	/// </summary>
	Rarity RollRarity (List<RarityWeight> items)
	{
		float totalWeight = 0;
		float rand = UnityEngine.Random.Range (0f, 1f);
		foreach (var weight in items) {
			totalWeight += weight.weight;
			if (rand < totalWeight) {
				return weight.rarity;
			}
		}
		Debug.LogError ("Invlaid rarity roll");
		return Rarity.Common;
	}

	float ModifyLootRollTypeChance (LootRollType type, float chance, int adventureLevel, float skillScrollChanceMultiplier)
	{
		if (type == LootRollType.SkillScroll) {
			// Player is not getting enough skill scrolls at the start
			// reducing skill scroll drop chance until level 15
			if (adventureLevel < 15)
				chance -= (chance * (0.01f * (15 - adventureLevel)));
			// Example: at level 5 the weight loses 10%, so 0.2 becomes 0.18 before the multiplier
			// is applied.
			chance *= skillScrollChanceMultiplier;
			return chance;
		}
		return chance;
	}

	
	/// <summary>
	/// The weights need not sum to 1. The first pass totals the adjusted weights, and the second
	/// applies the same adjustment so the cumulative bounds match the roll range. A roll exactly
	/// equal to the total matches nothing, so it logs an error and falls back to SkillScroll.
	/// </summary>
	public LootRollType RollLootType (int adventureLevel)
	{
		// Kept at 1, so only the level-based reduction changes the skill scroll weight.
		var skillScrollChanceMultiplier = 1f;
		
		float totalWeight = 0;
		
		foreach (var weight in lootRollTypeWeights)
			totalWeight += ModifyLootRollTypeChance (weight.lootRollType, weight.weight, adventureLevel, skillScrollChanceMultiplier);
		
		var rand = UnityEngine.Random.Range (0f, totalWeight);
		
		totalWeight = 0;
		foreach (var weight in lootRollTypeWeights) {
			totalWeight += ModifyLootRollTypeChance (weight.lootRollType, weight.weight, adventureLevel, skillScrollChanceMultiplier);
			
			if (rand < totalWeight) {
				return weight.lootRollType;
			}
			
		}
		Debug.LogError ("Invlaid loot type roll");
		return LootRollType.SkillScroll;
	}

	public float GetLootRollTypeChance (LootRollType type)
	{
		foreach (var weight in lootRollTypeWeights)	
			if (weight.lootRollType == type)
				return weight.weight;
		Debug.LogError ("Invlaid GetLootRollTypeChance");
		return -1;
	}
	


	/// <summary>
	/// Cumulative roll over [0, 1]: the weights are expected to sum to 1, and AnyHero is returned
	/// with an error log otherwise.
	/// </summary>
	public SkillScrollRollType RollSkillScrollRollType ()
	{
		float totalWeight = 0;
		var rand = UnityEngine.Random.Range (0f, 1f);
		foreach (var weight in skillScrollRollWeights) {
			totalWeight += weight.weight;
			if (rand < totalWeight) {
				return weight.skillScrollRollType;
			}
			
		}
		Debug.LogError ("Invlaid RollSkillScrollRollCharacterType");
		return SkillScrollRollType.AnyHero;
	}

	public Rarity RollRandomHeroSkillScrollRarity ()
	{
		return RollRarity (skillScrollRarityWeights);
	}

	/// <summary>
	/// When the chosen branch finds no hero, the whole roll is retried recursively with fresh
	/// random picks, so the method returns only once a hero is found.
	/// </summary>
	public UnitAsset RollHeroSkillScroll (SkillScrollRollType skillScrollRollType)
	{
		UnitAsset validHero = null;
		switch (skillScrollRollType) {
		case SkillScrollRollType.AnyHeroesPlayerOwns:
			// Picks uniformly among the heroes the player owns, without using the rarity weights.
			var hero = Secure.PlayerProfile.Instance.heroes [UnityEngine.Random.Range (0, Secure.PlayerProfile.Instance.heroes.Count)];
			validHero = hero.unitAsset;
			break;
		case SkillScrollRollType.AnyHero:
			var rarity = RollRarity (skillScrollRarityWeights);
			var heroAssets = DataAsset.Instance.def.GetUnitsOfRarity (UnitType.Hero, rarity);
			if (heroAssets.Count > 0)
				validHero = heroAssets [UnityEngine.Random.Range (0, heroAssets.Count)];
			break;
		default:
			Debug.LogError ("Unknown type " + skillScrollRollType);
			break;
		}
		
		if (validHero == null) {
			return RollHeroSkillScroll (skillScrollRollType);
		}
		return validHero;
	}

	/// <summary>
	/// Picks uniformly among the unit's non-Soul skills, whether or not the player can still add a
	/// scroll to them.
	/// </summary>
	public SkillAsset RollSkillScrollSkillAsset (UnitAsset unit)
	{
		var validSkillAssets = new List<SkillAsset> ();
		foreach (var skillAsset in unit.skills) {

			if (skillAsset.skillType != SkillType.Soul){
				validSkillAssets.Add (skillAsset);
			}
		}
		var selectSkill = validSkillAssets [UnityEngine.Random.Range (0, validSkillAssets.Count)];
		return selectSkill;
	}

	public SkillAsset RollSkillScroll(SkillScrollRollType skillScrollRollType)
	{        
        var validHero = RollHeroSkillScroll(skillScrollRollType);       
        return RollSkillScrollSkillAsset(validHero);
    }
    
    /// <summary>
    /// True when at least one non-Soul skill can still take a scroll, according to the profile.
    /// </summary>
    bool HeroCanAddSkillScroll(UnitAsset hero)
    {

		foreach (var skillAsset in hero.skills) {

			if (skillAsset.skillType != SkillType.Soul && Secure.PlayerProfile.Instance.CanAddSkillScroll(skillAsset.skillCode))
                return true;
		}
        return false;
    }

	List<UnitAsset> FilterHeroesThatCanUseSkillScrolls (List<UnitAsset> heroAssets)
    {
		var validHeroes = new List<UnitAsset>();

		foreach (var hero in heroAssets) {
            if (HeroCanAddSkillScroll(hero))
                validHeroes.Add(hero);
        }

        return validHeroes;
    }

    /// <summary>
    /// Rolls a rarity, then looks for heroes that have a scroll-eligible skill. The search goes
    /// down toward Common first and, if that finds nothing, up from the rolled rarity toward Epic.
    /// Returns null only when no rarity in either direction has a candidate.
    /// </summary>
    public SkillAsset RollDropableSkillScroll()
    {
        var rarity = RollRarity(skillScrollRarityWeights);
        var tmpRarity = rarity;
        var heroAssets = DataAsset.Instance.def.GetUnitsOfRarity(UnitType.Hero, rarity);
        var validHeroes = FilterHeroesThatCanUseSkillScrolls(heroAssets);
        while (validHeroes.Count == 0 && tmpRarity != Rarity.Common)
        {
            tmpRarity--;
            validHeroes = FilterHeroesThatCanUseSkillScrolls(DataAsset.Instance.def.GetUnitsOfRarity(UnitType.Hero, tmpRarity));
        }

        if (validHeroes.Count == 0)
        {
            tmpRarity = rarity;
            while (validHeroes.Count == 0 && tmpRarity != Rarity.Epic) 
            {
                tmpRarity = tmpRarity + 1;
                validHeroes = FilterHeroesThatCanUseSkillScrolls(DataAsset.Instance.def.GetUnitsOfRarity(UnitType.Hero, tmpRarity));
            }
        }

        if (validHeroes.Count == 0)
            return null;
        
        var selectHero = validHeroes[UnityEngine.Random.Range(0, validHeroes.Count)];
        // The chosen hero passed the eligibility filter, so its list of non-maxed skills is not
        // empty here.
        return RollNonMaxedSkillScrollSkillAsset(selectHero);
    }

    /// <summary>
    /// Uses the same test as HeroCanAddSkillScroll but collects every eligible skill.
    /// </summary>
    public List<SkillAsset> GetNonMaxedSkills(UnitAsset validHero)
    {
        var validSkillAssets = new List<SkillAsset>();
        foreach (var skillAsset in validHero.skills)
        {
            if (skillAsset.skillType != SkillType.Soul &&  Secure.PlayerProfile.Instance.CanAddSkillScroll(skillAsset.skillCode))
            {
                validSkillAssets.Add(skillAsset);
            }
        }

        return validSkillAssets;
    }

    public SkillAsset RollNonMaxedSkillScrollSkillAsset(UnitAsset unit)
    {
        var validSkillAssets = GetNonMaxedSkills(unit);

		if (validSkillAssets.Count == 0) {
			return null;
		}

        var selectSkill = validSkillAssets[UnityEngine.Random.Range(0, validSkillAssets.Count)];
        return selectSkill;
    }

    static int CompareKeyPair (KeyValuePair<int, int> a, KeyValuePair<int, int> b)
    {
        return a.Key.CompareTo (b.Key);
    }

	public int GetCraftedLevel (int minLevel, int maxLevel, Recipe recipe)
	{
		Debug.LogError ("NYI");
		return 0;
	}

	public int GetUnitDropLevel (int adventureLevel, int minLevel, int maxLevel)
	{
        // Uses the same jitter, clamp and cap as RollEquipmentLevel; level 10 becomes 7 to 10
        // before clamping.
        int newLevel = Mathf.CeilToInt ( adventureLevel + adventureLevel * UnityEngine.Random.Range (-0.3f, 0) );
        newLevel = Mathf.Clamp(newLevel, minLevel, maxLevel);

        return CapItemLevel(newLevel);
        
	}

	/// <summary>
	/// Weighted pick by each weapon's rarityRoll; weights 1 and 3 pick the first weapon 25% of the
	/// time. The last weapon covers a roll equal to the total, and an empty list throws there.
	/// </summary>
	WeaponAsset RollWeaponRarity (List<WeaponAsset> weapons)
	{
		float totalWeight = 0;
		foreach (var weight in weapons) {
			totalWeight += weight.rarityRoll;
		}
		
		var rand = UnityEngine.Random.Range (0, totalWeight);
		float currentWeight = 0;
		foreach (var weapon in weapons) {
			currentWeight += weapon.rarityRoll;
			if (rand < currentWeight)
				return weapon;
		}
		return weapons [weapons.Count - 1];
	}

	/// <summary>
	/// Same weighted pick as RollWeaponRarity, using each armor set's rarityRoll.
	/// </summary>
	ArmorSetAsset RollArmorSetRarity (List<ArmorSetAsset> armorSets)
	{
		float totalWeight = 0;
		foreach (var weight in armorSets) {
			totalWeight += weight.rarityRoll;
		}
		
		var rand = UnityEngine.Random.Range (0, totalWeight);
		float currentWeight = 0;
		foreach (var armorSet in armorSets) {
			currentWeight += armorSet.rarityRoll;
			if (rand < currentWeight)
				return armorSet;
		}
		return armorSets [armorSets.Count - 1];
	}

	/// <summary>
	/// Steps the rolled equipment rarity down until DataAsset offers weapons for this level and
	/// special flag, and returns null if even Common has none.
	/// </summary>
	public WeaponAsset RollDropableWeapon (DataAsset dataAsset,int adventurelevel, bool isSpecial)
	{
		var rarity = RollEquipmentRarity ();
		var tmpRarity = rarity;
		var weapons = dataAsset.def.GetDroppableWeapon (adventurelevel, isSpecial, tmpRarity);
		while (weapons.Count == 0) {
			if (tmpRarity == Rarity.Common)
				return null;
			tmpRarity--;
			weapons = dataAsset.def.GetDroppableWeapon (adventurelevel, isSpecial, tmpRarity);                
		}

		return weapons[UnityEngine.Random.Range (0, weapons.Count)];
	}

	/// <summary>
	/// Same downward rarity search as RollDropableWeapon, applied to armor sets.
	/// </summary>
	public ArmorSetAsset RollDropableArmorSet (DataAsset dataAsset, int adventurelevel, bool isSpecial)
	{
		var rarity = RollEquipmentRarity ();
		var tmpRarity = rarity;
		var armorSets = dataAsset.def.GetDroppableArmorSet (adventurelevel, isSpecial, tmpRarity);
		while (armorSets.Count == 0) {
			if (tmpRarity == Rarity.Common)
				return null;
			tmpRarity--;
			armorSets = dataAsset.def.GetDroppableArmorSet (adventurelevel, isSpecial, tmpRarity);                
		}
		return armorSets[UnityEngine.Random.Range (0, armorSets.Count)];
	}

	/// <summary>
	/// The integer Random.Range excludes its upper bound, so each die gives 1 to 4. At keeper level
	/// 10 this yields 35 plus 3 to 12, so 38 to 47; odd levels round up after the dice are added.
	/// </summary>
	public int RollArtisanPoints (int keeperLevel)
	{
		// "3.5x player level + 1D4 + 1D4 + 1D4"
		return Mathf.CeilToInt (keeperLevel * 3.5f + (UnityEngine.Random.Range (1, 5) + UnityEngine.Random.Range (1, 5) + UnityEngine.Random.Range (1, 5)));
	}

    /// <summary>
    /// Returns the chance of the first matching chest type, or 0 when the type is not listed, which
    /// stops recipe drops for that chest.
    /// </summary>
    float GetRecipeDropChanceForChest(TreasureChestType chestType)
    {
        foreach (RecipeDropChanceDef dropChance in recipeDropChances)
        {
            if (dropChance.type == chestType)
                return dropChance.chance;
        }

        return 0;
    }

    /// <summary>
    /// The profile counter drops by one per chest, and recipes are rolled only once it reaches 0.
    /// Each undiscovered recipe then gets its own roll in list order; the first success is added to
    /// the loot and resets the counter from the game constants. If every roll fails, the counter
    /// stays at 0, so the next chest rolls again.
    /// </summary>
    public void RollRecipeLoot(TreasureChestType chestType, LootSet loot)
    {
        // decrease remaining chest count
        if(Secure.PlayerProfile.Instance.numChestsTillRecipeRoll > 0)
        {
            Secure.PlayerProfile.Instance.numChestsTillRecipeRoll--;
        }

        Debug.Log("chests opened! Remaining till epic roll: " + Secure.PlayerProfile.Instance.numChestsTillRecipeRoll);

        // dont roll for recipe if not
        if(Secure.PlayerProfile.Instance.numChestsTillRecipeRoll > 0)
        {
            return;
        }

        float chance = GetRecipeDropChanceForChest(chestType);

        var rec = Secure.PlayerProfile.Instance.crafting;
        
        List<RecipeID> undiscoveredRecipes = rec.GetUndiscoveredRecipes();

        foreach(RecipeID recipe in undiscoveredRecipes)
        {
            // Example: with chance 0.1 and three undiscovered recipes, about 27% of eligible
            // chests drop one (1 - 0.9^3).
            if(UnityEngine.Random.value <= chance)
            { 
                loot.AddRecipe(recipe.recipeType, recipe.recipeCode);

                Secure.PlayerProfile.Instance.numChestsTillRecipeRoll = DataAsset.Instance.def.formulas.gameConstants.numChestsRecipeValue;
                return;
            }
        }

        // no recipes can be recieved, infrequent case player has all common and rare
        return;
    }

}
