/*
 * Defines a crafting recipe: the required skill levels, the component list and the unlock order.
 * It turns these into component quantities, gold cost, sell value, learn cost and learn time. The
 * gold cost reuses GetComponentQuantities together with the shared formula constants in DataAsset.
 */
using System;
using System.Linq;
using System.Xml.XPath;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CraftingRecipeDef
{
	public string DataboundName
	{
		get
		{
			// Builds a label such as "BS:3, ALC:0, ENG:1" from the three level fields.
			return string.Concat(new string[]
			{
				"BS:",
				this.bsLevel.ToString(),
				", ALC:",
				this.alchLevel.ToString(),
				", ENG:",
				this.engLevel.ToString()
			});
		}
	}

	public List<CraftingComponentInventory> GetComponentQuantities(float itemLevel, int minLevel)
	{
		List<CraftingComponentInventory> list = new List<CraftingComponentInventory>();
		foreach (CraftingComponent craftingComponent in this.components)
		{
			int qty = craftingComponent.GetQty(itemLevel, minLevel);
			// Components whose quantity at this level is zero or less are left out of the result.
			if (qty > 0)
			{
				list.Add(new CraftingComponentInventory
				{
					componentType = craftingComponent.componentType,
					qty = qty
				});
			}
		}
		return list;
	}

	public int GetCraftingGoldCost(float itemLevel, int minLevel, CraftingType craftingType)
	{
		int goldValueForBaseComponents = DataAsset.Instance.def.formulas.GetGoldValueForBaseComponents(this.GetComponentQuantities(itemLevel, minLevel));
		float costPerc = DataAsset.Instance.def.formulas.gameConstants.craftGoldCostPerc;
		float goldCost = (float)goldValueForBaseComponents * costPerc;
		// Defence recipes add 50 gold per item level. For example, components worth 1000 at a rate
		// of 0.2 give 200, and level 4 adds 200, for 400 in total.
		if (craftingType == CraftingType.Defence)
		{
			goldCost += itemLevel * 50f;
		}
		// Rounds up, so 200.1 becomes 201.
		return Mathf.CeilToInt(goldCost);
	}

	public int GetItemSellValue(int itemLevel, Rarity itemRarity)
	{
		// Grows with the square of the level: level 10 gives 100 * 3 = 300, times the multiplier
		// for the rarity, rounded down. The rarity's enum value is used as the array index.
		return Mathf.FloorToInt((float)(itemLevel * itemLevel) * 3f * DataAsset.Instance.def.formulas.gameConstants.craftedItemRaritySellMultiplier[(int)itemRarity]);
	}

	public int GetLearnCost()
	{
		// Quadratic in unlock order: order 3 costs 9 * 100 = 900.
		return (int)(Mathf.Pow((float)this.unlockOrder, 2f) * 100f);
	}

	public TimeSpan GetLearnTime(Rarity rarity, CraftingType recipeType)
	{
		// Epic is checked first and always takes five minutes. Next, SuperRare defence recipes
		// take three days. All other recipes use unlock order, and 9 or any value outside 1 to 9
		// also gives three days.
		if (rarity == Rarity.Epic)
		{
			return TimeSpan.FromMinutes(5.0);
		}
		if (recipeType == CraftingType.Defence && rarity == Rarity.SuperRare)
		{
			return TimeSpan.FromDays(3.0);
		}
		switch (this.unlockOrder)
		{
		case 1:
			return TimeSpan.FromSeconds(30.0);
		case 2:
			return TimeSpan.FromMinutes(15.0);
		case 3:
			return TimeSpan.FromHours(2.0);
		case 4:
			return TimeSpan.FromHours(8.0);
		case 5:
			return TimeSpan.FromHours(15.0);
		case 6:
			return TimeSpan.FromDays(1.0);
		case 7:
			return TimeSpan.FromDays(1.5);
		case 8:
			return TimeSpan.FromDays(2.0);
		case 9:
			return TimeSpan.FromDays(3.0);
		default:
			return TimeSpan.FromDays(3.0);
		}
	}

	public int bsLevel;

	public int alchLevel;

	public int engLevel;

	public List<CraftingComponent> components;

	public int unlockOrder;
}
