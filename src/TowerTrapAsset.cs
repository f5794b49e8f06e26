/*
 * Asset describing a trap: its identity, level, parent asset, damage type and dice, targeting,
 * charges and crafting recipe. Its display text comes from localization keys built from locCode.
 */
using UnityEngine;

public class TowerTrapAsset : ScriptableObject
{
	public string locCode;
	public int id;
	public Sprite icon;
	public TrapGroupType trapGroup;
	public int level;
	public int trapIndex;
	public TowerTrapAsset parentTrapAsset;

	public DamageType damageType;
	public Dice damageDice;
	public TargetingType targetingType;

	public int charges;

	public CraftingRecipeDef craftingRecipe;

	/// <summary>
	/// Keys follow "TowerTrap.&lt;locCode&gt;.Name" and ".Description", so locCode "X" looks up
	/// "TowerTrap.X.Name".
	/// </summary>
	public string NameLoc
	{
		get { return "TowerTrap." + locCode + ".Name"; }
	}

	public string Name
	{
		get { return Localization.Instance.GetText (NameLoc); }
	}

	public string DescriptionLoc
	{
		get { return "TowerTrap." + locCode + ".Description"; }
	}

	public string Description
	{
		get { return Localization.Instance.GetText (DescriptionLoc); }
	}

	public string GetInfo()
	{
		string s = "";
		s += "Damage Type: " + damageType;
		s += ", Damage: " + damageDice;
		s += ", Target: " + targetingType;
		return s;
	}
}
