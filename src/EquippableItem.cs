/*
 * EquippableItem is the base for items a unit can wear. It holds the persisted progression values,
 * such as level, experience and enchant state, and default results that subclasses such as Armor
 * override with definition data. Attack and defence totals add the stored enchant bonus to the
 * subclass's base value. Enchanting fixes the enchanter level on first use and recomputes the
 * whole enchant bonus each time. The binary Write and Read pair covers only level and the enchant
 * bonus, so every other field keeps its initial value after Read.
 */
using UnityEngine;
using System;
using Secure;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using System.Xml.Serialization;

[System.Serializable]
public class EquippableItem : Collectable, CombineItem {
	
	public UnitCode equippedOn;
	[NonSerialized][XmlIgnore][JsonIgnore]
	public CraftingRecipeDef craftingRecipeDef;
	
	public ObscuredInt level = 1;
	public ObscuredInt experience = 0;
	public ObscuredInt enchantLevel = 0;
	public ObscuredInt enchanterLevel = 0;
	public ObscuredInt enchantAtkDefBonus = 0;

	public ObscuredInt minLevel = 1;

	public UnitCode GetEquippedOn() {
		return equippedOn;
	}

	public virtual string Name {
		get {
			return null;
		}
	}

	public virtual string GetDescription(){
		return string.Empty;
	}

	public virtual string GetBonusDescription(){
		return string.Empty;
	}

	[JsonIgnore][XmlIgnore]
	public virtual Sprite Icon {
		get {
			return null;
		}
	}

	public int GetAttackTotal(){
		// The same enchant bonus adds to both attack and defence, e.g. base attack 40 with bonus 6
		// gives 46.
		return GetBaseAttack() + enchantAtkDefBonus;
	}

	public int GetDefenceTotal(){
		return GetBaseDefence() + enchantAtkDefBonus;
	}

	public virtual int GetBaseAttack() {
		return -1;
	}
	
	public virtual int GetBaseDefence() {
		return -1;
	}
	
	public virtual string GetClassString() {
		return string.Empty;
	}

	public virtual Sprite GetClassIcon() {
		return null;
	}

	[JsonIgnore]
	public int SellValue {
		get {
			// The recipe value is capped at the maximum for the rarity. craftingRecipeDef must
			// already be set, as Armor.InitDataDef does, or this throws.
			int max = DataAsset.Instance.def.formulas.gameConstants.GetMaxSellPrice(Rarity);
			int val = craftingRecipeDef.GetItemSellValue(level, Rarity);
			return val > max ? max : val;
		}
	}

	public int GetEnchantCost(){
		// A stored enchanter level of 0 means none has been fixed yet. In that case the cost uses
		// the level derived from the current lord level, without storing it.
		int enchLevel = (int)enchanterLevel;
		if(enchLevel == 0){
			enchLevel = DataAsset.Instance.def.enchanting.GetEnchanterLevel((int)PlayerProfile.Instance.lordLevel);
		}
		int cost = DataAsset.Instance.def.enchanting.GetCostToEnchantItem(enchLevel, Rarity, enchantLevel);
		return cost;
	}

	[JsonIgnore]
	public virtual Rarity Rarity {
		get {
			return global::Rarity.None;
		}
	}

	public void Enchant(){
		// The first enchant fixes the enchanter level, so later enchants keep using it even if the
		// lord level changes.
		if(enchanterLevel == 0){
			enchanterLevel = DataAsset.Instance.def.enchanting.GetEnchanterLevel((int)PlayerProfile.Instance.lordLevel);
		}

		if(this is Armor) {
			// Only Armor and Weapon report analytics. The report is sent before the increment, so
			// it carries the target enchant level and the cost of reaching it.
			Singleton<AnalyticsManager>.singleton.EnchantItem((this as Armor).Name,
			                                                  (this as Armor).armorDef.armorClass.ToString(),
			                                                  level, enchantLevel+1, GetEnchantCost());
		} else if(this is Weapon) {
			Singleton<AnalyticsManager>.singleton.EnchantItem((this as Weapon).Name,
			                                                  (this as Weapon).weaponDef.weaponClass.ToString(),
			                                                  level, enchantLevel+1, GetEnchantCost());
		}
		PlayerProfile.Instance.quests.EnchantEquipment ();
		enchantLevel++;
		// The value is the total bonus for the new enchant level, not a step, so it replaces the
		// old value.
		enchantAtkDefBonus = DataAsset.Instance.def.enchanting.GetEnchantedBonusTotal(enchanterLevel,Rarity,enchantLevel);
	}
	
	public virtual System.Collections.Generic.List<UnitAsset> GetHeroesEquippableBy(){
		return null;
	}

	public virtual int ClassType {
		get { return -1; }
	}

	public virtual int MaxLevel {
		get { return 100; }
	}

	[JsonIgnore]
	public int Level {
		get { return level; }
		set { level = value; }
	}

	[JsonIgnore]
	public int Experience{
		get { return experience; }
		set { experience = value; }
	}

	public float GetBonusMultiplier(CombineItem combineItem) {
		// Only items of the same class type get the global same-type bonus; any other pairing
		// gives 0.
		return combineItem.ClassType == ClassType ? 
			DataAsset.Instance.def.formulas.gameConstants.combineSameTypeBonus : 0;
	}

	/// <summary>
	/// Copies only base-class state; subclass fields such as the set code are set by the caller.
	/// </summary>
	public void CloneInto(EquippableItem target) {
		target.level = level;
		target.experience = experience;
		target.enchantLevel = enchantLevel;
		target.enchanterLevel = enchanterLevel;
		target.enchantAtkDefBonus = enchantAtkDefBonus;
		target.minLevel = minLevel;
		target.equippedOn = equippedOn;
		target.craftingRecipeDef = craftingRecipeDef;
	}

	public virtual void Write(System.IO.BinaryWriter writer) {
		// EquippableItem
		writer.Write((int)level);
		// Read must consume the same two ints in this order.
		writer.Write((int)enchantAtkDefBonus);
	}
	
	public virtual void Read(System.IO.BinaryReader reader) {
		// EquippableItem
		level = reader.ReadInt32();
		enchantAtkDefBonus = reader.ReadInt32();
	}
}
