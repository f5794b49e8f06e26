/*
 * A crafting recipe for a weapon. Init sets the type to Weapon, keeps the WeaponAsset and passes
 * its crafting recipe to the base. Each override reads name, icon, level range, rarity and
 * description from that asset.
 */
using System;
using Newtonsoft.Json;

[System.Serializable]
public class WeaponRecipe : Recipe
{
	public WeaponCode weaponCode;

	/// <summary>
	/// Only weaponCode is serialized, so Init must be called after loading before any accessor.
	/// </summary>
	[NonSerialized]
	[JsonIgnore]
	public WeaponAsset weaponDef;

	// ========================================================================
	public WeaponRecipe()
		: base()
	{
	}

	// ========================================================
	public void Init(WeaponAsset weaponDef)
	{
		recipeType = CraftingType.Weapon;
		this.weaponDef = weaponDef;
		// recipeType is set before the base Init, as in DefenceRecipe.
		base.Init(weaponDef.craftingRecipe);
	}

	// ========================================================
	#region Accessors
	[JsonIgnore]
	public override string UID { get { return "WeaponRecipe" + weaponDef.code; } }

	[JsonIgnore]
	public override string Name { get { return weaponDef.WeaponName; } }

	[JsonIgnore]
	public override UnityEngine.Sprite Image { get { return weaponDef.icon; } }

	[JsonIgnore]
	public override int MinLevel { get { return weaponDef.minLevel; } }

    [JsonIgnore]
    public override int MaxLevel { get { return weaponDef.maxLevel; } }

    [JsonIgnore]
    public override Rarity Rarity { get { return weaponDef.rarity; } }

    public override string GetDescription() { return weaponDef.Description; } 
	#endregion
}
