/*
 * Armor is an equippable item whose name, stats, icons and bonuses all come from an ArmorSetAsset
 * looked up by armorSetCode. The asset is fetched lazily from the player profile's definitions and
 * cached in a field that no serializer writes, so only the code needs saving. The binary path
 * writes the base item's fields first and then the code. Create reads in that same order and then
 * calls InitDataDef to restore minLevel and the crafting recipe.
 */
using UnityEngine;
using ProfileData;
using Secure;
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class Armor : EquippableItem {
	public ArmorSetCode armorSetCode;

	[NonSerialized][XmlIgnore][JsonIgnore]
	private ArmorSetAsset _armorDef;

	[JsonIgnore][XmlIgnore]
	public ArmorSetAsset armorDef {
		get {
			// A null cache triggers a fresh lookup on every access, including after InitDataDef
			// was given null.
			if(_armorDef == null) {
				_armorDef = PlayerProfile.Instance.data.def.GetArmorSet(armorSetCode);
			}
			return _armorDef;
		}
		set {
			_armorDef = value;
		}
	}

	public void InitDataDef(ArmorSetAsset armorDef) {
		this.armorDef = armorDef;
		// A null definition leaves minLevel at 0 and no crafting recipe.
		this.minLevel = armorDef == null ? 0 : armorDef.minLevel;
		craftingRecipeDef = armorDef == null ? null : armorDef.craftingRecipe;
	}

	[JsonIgnore]
	public override string Name {
		get {
			return armorDef.ArmorSetName;
		}
	}

	public override string GetDescription(){
		return armorDef.Description;
	}

	public override string GetBonusDescription(){
		return armorDef.bonusEffects.GetBonusDescription(level);
	}

	[JsonIgnore]
	public override Sprite Icon {
		get {
			return armorDef.icon;
		}
	}

	public float GetArmor(){
		return armorDef.GetArmor(level);
	}

	public string GetArmorString(){
		// The fraction is scaled to a percentage, e.g. 0.25 becomes "25%".
		return (armorDef.GetArmor(level) * 100).ToString() + "%";
	}

	public override int GetBaseAttack() {
		// The cast truncates toward zero, e.g. attackPerLevel 1.5 at level 3 gives 4.
		return (int)(armorDef.attackPerLevel * level);
	}

	public override int GetBaseDefence() {
		return (int)(armorDef.defensePerLevel * level);
	}

	public override string GetClassString(){
		return ArmorClassTypeParser.ToString(armorDef.armorClass);
	}

	public override Sprite GetClassIcon(){
		// Indexes the sprite array by the armor class enum's integer value, so the array order
		// must follow the enum order.
		return DataAsset.Instance.def.globalAssets.armorTypeSprites[(int)armorDef.armorClass];
	}

	public float TotalPropertyValue(BuffPropertyType armorProperty){
		return armorDef.bonusEffects.TotalPropertyValue(armorProperty);
	}

	[JsonIgnore]
	public override Rarity Rarity {
		get {
			return armorDef.rarity;
		}
	}

	public override System.Collections.Generic.List<UnitAsset> GetHeroesEquippableBy() {
		return armorDef.GetHeroesEquippableBy();
	}

	[JsonIgnore]
	public override int ClassType {
		get { return (int)armorDef.armorClass; }
	}

	[JsonIgnore]
	public override int MaxLevel {
		get { return armorDef.maxLevel; }
	}

	#region Data (de)serialization
	
	public Armor Clone(){
		Armor armor = new Armor();
		// Copies the base item state first, then the set code and the cached definition.
		CloneInto(armor);
		
		armor.armorSetCode = armorSetCode;
		armor.armorDef = armorDef;

		return armor;
	}

	public override void Write(System.IO.BinaryWriter writer) {
		base.Write (writer);
		// Object
		writer.Write((int)armorSetCode);
	}

	public override void Read(System.IO.BinaryReader reader) {
		base.Read (reader);
		// Must mirror the order used by Write: base fields first, then the set code.
		armorSetCode = (ArmorSetCode)reader.ReadInt32();
	}

	public static Armor Create(System.IO.BinaryReader reader) {
		Armor result = new Armor();
		result.Read(reader);
		result.InitDataDef(PlayerProfile.Instance.data.def.GetArmorSet(result.armorSetCode));
		return result;
	}
	
	#endregion
}
