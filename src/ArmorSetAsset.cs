/*
 * Holds the data for one armor set as a Unity asset: rarity, level bounds, per-level stat rates,
 * crafting recipe and flags. Name, description and icon are built from locCode, and the stat
 * getters scale the per-level rates by a set level that the caller supplies.
 */
using System.Xml.XPath;
using System.Collections.Generic;
using UnityEngine;

public class ArmorSetAsset : ScriptableObject
{
	public string locCode;

	public ArmorSetCode code;

	public Rarity rarity;

	public float rarityRoll;

	public ArmorClassType armorClass;

	public int minLevel;

	public int maxLevel;

	public float attackPerLevel;

	public float defensePerLevel;

	public float armorBase;

	public float armorPerLevel;

	public CraftingRecipeDef craftingRecipe;

	public bool craftable;

	public bool droppable;

	public bool special;

	public GearBonusEffects bonusEffects;

	public Sprite icon
	{
		get
		{
			// The resource path is built from locCode, and the sprite is loaded again on every
			// access rather than kept.
			return ResourcesHelper.Load<Sprite>("Armor/" + this.locCode + "Icon");
		}
	}

	public string ArmorSetNameLoc
	{
		get
		{
			return "ArmorSet." + this.locCode + ".Name";
		}
	}

	public string ArmorSetName
	{
		get
		{
			return Localization.Instance.GetText(this.ArmorSetNameLoc, null);
		}
	}

	public string DescriptionLoc
	{
		get
		{
			return "ArmorSet." + this.locCode + ".Description";
		}
	}

	public string Description
	{
		get
		{
			return Localization.Instance.GetText(this.DescriptionLoc, null);
		}
	}

	public bool InLevelRange(int level)
	{
		// Both bounds are inclusive.
		return level >= this.minLevel && level <= this.maxLevel;
	}

	public float GetArmor(int armorSetLevel)
	{
		// Armor is stored in hundredths: armorBase 50 and armorPerLevel 10 at level 5 give (50 +
		// 50) / 100 = 1.0.
		return (this.armorBase + this.armorPerLevel * (float)armorSetLevel) / 100f;
	}

	public int GetAttack(int armorSetLevel)
	{
		// The cast truncates toward zero: a rate of 2.5 at level 3 gives 7.5, returned as 7.
		// GetDefense does the same.
		return (int)(this.attackPerLevel * (float)armorSetLevel);
	}

	public int GetDefense(int armorSetLevel)
	{
		return (int)(this.defensePerLevel * (float)armorSetLevel);
	}

	public List<UnitAsset> GetHeroesEquippableBy()
	{
		List<UnitAsset> list = new List<UnitAsset>();
		// Picks the heroes in the shared definition data whose armor class equals this set's,
		// keeping their list order.
		foreach (UnitAsset unitAsset in DataAsset.Instance.def.heroes)
		{
			if (unitAsset.armorClassType == this.armorClass)
			{
				list.Add(unitAsset);
			}
		}
		return list;
	}

	public static List<ArmorSetAsset> FilterByRarity(List<ArmorSetAsset> armorSets, Rarity rarity)
	{
		// Builds a new list in input order and leaves the input unchanged.
		List<ArmorSetAsset> list = new List<ArmorSetAsset>();
		foreach (ArmorSetAsset armorSetAsset in armorSets)
		{
			if (armorSetAsset.rarity == rarity)
			{
				list.Add(armorSetAsset);
			}
		}
		return list;
	}
}
