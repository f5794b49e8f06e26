/*
 * Wraps an armor set asset as a crafting recipe. Init marks the recipe as armor and passes the
 * asset's crafting recipe to the base class, and every override below reads its value straight
 * from that asset.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Xml.Serialization;

[System.Serializable]
public class ArmorRecipe : Recipe {		
	public ArmorSetCode armorSetCode;
	/// <summary>
	/// All three serializers skip this field, so after loading only armorSetCode is left. Init must
	/// run again before any override below is read, or they dereference null.
	/// </summary>
	[System.NonSerialized]
	[JsonIgnore]
	[XmlIgnore]
	public ArmorSetAsset armorDef;
	
	public void Init(ArmorSetAsset armorDef) {
		recipeType = CraftingType.Armor;
		this.armorDef = armorDef;
		base.Init(armorDef.craftingRecipe);
	}
	
	[JsonIgnore]
	public override string UID {
		get {
			return "ArmorRecipe" + armorDef.code;
		}
	}
	
	[JsonIgnore]
	public override string Name {
		get {
			return armorDef.ArmorSetName;
		}
	}
	
	[JsonIgnore]
	public override Sprite Image {
		get {
			return armorDef.icon;
		}
	}

	[JsonIgnore]
	public override int MinLevel {
		get {
			return armorDef.minLevel;
		}
	}
	
	[JsonIgnore]
	public override int MaxLevel {
		get {
			return armorDef.maxLevel;
		}
	}

	[JsonIgnore]
	public override Rarity Rarity {
		get {
			return armorDef.rarity;
		}
	}

	public override string GetDescription() {
		return armorDef.Description;
	}
}
