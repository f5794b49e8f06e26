/*
 * A crafting recipe for a unit. Init sets the type to Defence, keeps the UnitAsset and passes its
 * crafting recipe to the base Recipe, and every override reads name, icon, levels, rarity and
 * description from that asset.
 */
using System;
using Newtonsoft.Json;


[System.Serializable]
public class DefenceRecipe : Recipe
{
	public UnitCode unitCode;

	/// <summary>
	/// Only unitCode is serialized, not the asset. After loading, Init must run again before any
	/// accessor, because each one dereferences unitAsset.
	/// </summary>
	[NonSerialized]
	[JsonIgnore]
	[System.Xml.Serialization.XmlIgnore]
	public UnitAsset unitAsset;

	// ========================================================================
	public DefenceRecipe()
		: base()
	{
	}

	// ========================================================
	public void Init(UnitAsset unitAsset)
	{
		recipeType = CraftingType.Defence;
		this.unitAsset = unitAsset;
		// The base stores this definition, which Recipe's cost and learn time methods read.
		base.Init(unitAsset.craftingRecipe);
	}

	// ========================================================
	[JsonIgnore]
	public override string UID { get { return "DefenceRecipe" + unitAsset.unitCode; } }

	[JsonIgnore]
	public override string Name { get { return unitAsset.UnitName; } }

	[JsonIgnore]
	public override UnityEngine.Sprite Image { get { return unitAsset.icon; } }

	[JsonIgnore]
	public override int MinLevel { get { return unitAsset.minLevel; } }

	[JsonIgnore]
	public override int MaxLevel { get { return unitAsset.maxLevel; } }

    [JsonIgnore]
    public override Rarity Rarity { get { return unitAsset.rarity; } }
    public override string GetDescription() { return unitAsset.Description; }
}
