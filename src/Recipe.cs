/*
 * Base type for craftable recipes. It keeps per-recipe flags and delegates levels, costs and learn
 * time to the CraftingRecipeDef supplied by Init. Subclasses bind an asset and override the
 * virtual identity properties, whose base versions return "None", empty strings, null, -1 or
 * Common. craftingRecipe and prevRecipe are not serialized, so Init must run after loading before
 * any cost or level accessor.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Secure;
using UnityEngine;

[System.Serializable]
public class Recipe : Collectable
{
	public CraftingType recipeType;
	public float baseLevel;

	public bool learnt;
	public bool isImproved;

	public bool found;

	[NonSerialized]
	[JsonIgnore]
	public CraftingRecipeDef craftingRecipe;

	[NonSerialized]
	[JsonIgnore]
	public Recipe prevRecipe = null;

	public Recipe()
		: base()
	{
	}

	// =============================================================
	public virtual void Init(CraftingRecipeDef craftingRecipe)
	{
		this.craftingRecipe = craftingRecipe;
	}

	// =============================================================
	public void SetLearnt(PlayerProfile profile = null, bool forInit = false)
	{
		// Acts only the first time. With forInit set, the flag is set without calling SetNew.
		if (!learnt)
		{
			learnt = true;

			if (!forInit)
			{
				SetNew(profile);
			}
		}
	}

	// ======================================================================
	#region Accessors
	[JsonIgnore]
	public int AlcLevel
	{
		get
		{
			return craftingRecipe.alchLevel;
		}
	}
	[JsonIgnore]
	public int BsLevel
	{
		get
		{
			return craftingRecipe.bsLevel;
		}
	}

	[JsonIgnore]
	public int EngLevel
	{
		get
		{
			return craftingRecipe.engLevel;
		}
	}

	#endregion

	// ======================================================================
	public List<CraftingComponentInventory> GetCraftingCost()
	{
		// Costs combine the stored baseLevel with the subclass's MinLevel, which is -1 on a bare
		// Recipe.
		return craftingRecipe.GetComponentQuantities(baseLevel, MinLevel);
	}

	public int GetCraftingGoldCost()
	{
		return craftingRecipe.GetCraftingGoldCost(baseLevel, MinLevel, recipeType);
	}

	public int GetLearnCost()
	{
		return craftingRecipe.GetLearnCost();
	}

	public TimeSpan GetLearnTime()
	{
		// Learn time depends on the subclass's Rarity and on the recipeType set in its Init.
		return craftingRecipe.GetLearnTime(Rarity, recipeType);
	}

	// ======================================================================
	#region Abstract methods
	[JsonIgnore]
	virtual public string UID { get { return "None"; } }

	[JsonIgnore]
	virtual public string Name { get { return string.Empty; } }

	[JsonIgnore]
	virtual public UnityEngine.Sprite Image { get { return null; } }

	[JsonIgnore]
	virtual public int MinLevel { get { return -1; } }

	[JsonIgnore]
	virtual public int MaxLevel { get { return -1; } }

    [JsonIgnore]
    virtual public Rarity Rarity { get { return Rarity.Common; } }

	virtual public string GetDescription() { return string.Empty; } 
	#endregion
}
