/*
 * Unit is a collectable hero, monster or defense unit. Its combat stats combine per-level base
 * values from its UnitAsset with bonuses from the equipped weapon and armor and from enabled
 * skills. InitDataDef must run after creation or loading, because unitAsset and the skill links
 * are not serialized and nearly every stat reads them. Equipping links both sides, the unit's slot
 * and the item's equippedOn, and raises EquipmentChangedEvent. Changing Level re-levels monster
 * and defense skills before raising LevelChangedEvent, and CreateTeamMember takes a snapshot of
 * the unit for a team.
 */
using ProfileData;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.Collections.Generic;

[System.Serializable]
public class Unit : Collectable, CombineItem
{
	public UnitCode unitCode;
	public UnitType unitType;
	public int uid;

	public ObscuredInt level;
	public ObscuredInt experience;
	public System.DateTime aquireDate;

	/// <summary>
	/// Not serialized; InitDataDef sets it again after loading.
	/// </summary>
	[System.NonSerialized][JsonIgnore][XmlIgnore]
	public UnitAsset unitAsset;
	/// <summary>
	/// Not serialized; the item's equippedOn records the other side of this link.
	/// </summary>
	[System.NonSerialized][XmlIgnore][JsonIgnore]
	public Weapon equipedWeapon;
	[System.NonSerialized][JsonIgnore][XmlIgnore]
	public Armor equipedArmor;
	[System.NonSerialized][JsonIgnore]
	public bool defendingTower;

	/// <summary>
	/// Saved skill progress, merged with the asset's skill list by InitSkillDefs.
	/// </summary>
	public List<Skill> skills = new List<Skill>();

	public delegate void EquippmentChangedEventHandler(Weapon equippedWeapon, Armor equippedArmor);
	public delegate void LevelChangedEventHandler(int newLevel);

	public void InitNew(UnitType unitType, UnitCode unitCode, UnitAsset unitAsset){
		this.unitType = unitType;
		this.unitCode = unitCode;
		this.unitAsset = unitAsset;
		// Sets the field directly, so the skill re-levelling and event in the Level setter are
		// skipped.
		this.level = 1;
		this.aquireDate = TimeUtils.ServerTimeUTC;
		InitDataDef(unitAsset);
	}

	public virtual void InitDataDef(UnitAsset unitAsset, DataAsset data = null) {
		this.unitAsset = unitAsset;
		InitSkillDefs();
	}

	/// <summary>
	/// Matches saved skills to asset skills by skillCode. Saved ones keep their state, missing ones
	/// are added, and each is linked to its definition. Saved skills with no matching asset entry
	/// stay in the list untouched.
	/// </summary>
	protected virtual void InitSkillDefs() {
		if(skills == null) skills = new List<Skill>();
		// Init Skill, SkillAsset, unit code links
		List<SkillAsset> skillDefs = unitAsset.skills;
		foreach(SkillAsset skillDef in skillDefs) {
			Skill skill = skills.Find(skil => skil.skillCode == skillDef.skillCode);
			if(skill == null) {
				// This is a new skill for this hero
				skill = new Skill();
				skill.skillCode = skillDef.skillCode;
				skills.Add(skill);
			}
			skill.InitDataDef(skillDef, this);
		}
	}

	public Skill FindSkillThatMatchesSkillCode(SkillCode skillCode)
	{
		foreach(Skill skill in skills)
		{
			if (skill.skillCode == skillCode)
				return skill; 
		}
		return null;
	}

	/// <summary>
	/// Sums the bonus effects of both equipped items; an empty slot adds nothing, so a unit with no
	/// equipment gets 0.
	/// </summary>
	public float GetEquipmentBuffBonus(BuffPropertyType buffType) {
		float value = 0;
		if(equipedWeapon != null) value += equipedWeapon.TotalPropertyValue(buffType);
		if(equipedArmor != null) value += equipedArmor.TotalPropertyValue(buffType);
		return value;
	}

	public float GetEquipmentAttackBonus() {
		float value = 0;
		if(equipedWeapon != null) value += equipedWeapon.GetAttackTotal();
		if(equipedArmor != null) value += equipedArmor.GetAttackTotal();
		return value;
	}

	public float GetEquipmentDefenceBonus() {
		float value = 0;
		if(equipedWeapon != null) value += equipedWeapon.GetDefenceTotal();
		if(equipedArmor != null) value += equipedArmor.GetDefenceTotal();
		return value;
	}

	public float GetEquipmentResistBonus(ResistType _resistType){
		float value = 0;
		// Each resist type is converted to a damage type before the equipment resistances are
		// read.
		if(equipedWeapon != null) value += equipedWeapon.weaponDef.bonusEffects.GetResistance(DamageTypeUtil.FromResType(_resistType));
		if(equipedArmor != null) value += equipedArmor.armorDef.bonusEffects.GetResistance(DamageTypeUtil.FromResType(_resistType));
		return value;
	}

	public float Attack()
	{

		float bonus = AttackBonus();
		// Adds the base attack at the current level to the bonuses, e.g. base 100, equipment 20
		// and passive skills 5 give 125.
		float baseValue = unitAsset.GetAttack(this.level);
		
		float attackTotal = baseValue + bonus;
		
		return attackTotal;
	}
	
	/// <summary>
	/// Virtual, so subclasses can change the bonus while Attack keeps the base lookup.
	/// </summary>
	public virtual float AttackBonus(){
		float value = 0;
		value += GetEquipmentAttackBonus();
		value += GetPassiveSkillBonus(SkillStatsType.IncAttack);
		return value;
	}
	
	public float Defence()
	{
		float bonus = DefenceBonus();
		float baseValue = unitAsset.GetDefense(this.level);
		float defenceTotal = baseValue + bonus;
		
		return defenceTotal;
	}
	
	public virtual float DefenceBonus(){
		float value = 0;
		value += GetEquipmentDefenceBonus();
		value += GetPassiveSkillBonus(SkillStatsType.IncDefense);
		return value;
	}

	public int MaxHP(){
		int bonus = MaxHPBonus();
		int baseValue = unitAsset.GetMaxHP(this.level);
		int total = baseValue + bonus;
		return total;
	}

	public virtual int MaxHPBonus(){
		int value = 0;
		// Each bonus is truncated to int before it is added, e.g. equipment 10.7 and skills 4.6
		// add 14.
		value += (int)GetEquipmentBuffBonus(BuffPropertyType.Health);
		value += (int)GetPassiveSkillBonus(SkillStatsType.IncHealth);
		return value;
	}

	public float Damage(){
		// Damage has no asset base: it starts at the weapon's damage, or 0 with no weapon, and
		// then adds the bonuses.
		float damageTotal = 0;
		if(equipedWeapon!= null)
			damageTotal += equipedWeapon.GetDamage();

		damageTotal += DamageBonus();
		return damageTotal;
	}

	public virtual float DamageBonus(){
		float value = 0;
		value += GetEquipmentBuffBonus(BuffPropertyType.Damage);
		value += GetPassiveSkillBonus(SkillStatsType.IncDamage);
		return value;
	}

	public float GetPassiveSkillResBonus(ResistType resType, bool partyOnly = false){
		float value = 0;

		foreach(Skill skill in skills) {
			// Only enabled skills count, and of those only ones whose definition is passive.
			if(!skill.isOn) continue;
			
			// The definition is looked up from the global data rather than from skill.skillDef.
			SkillAsset skillDef = DataAsset.Instance.def.GetSkill(skill.skillCode);
			
			if(skillDef.skillType != SkillType.Passive) continue;
			
			DamageType _damageType = DamageTypeUtil.FromResType(resType);
			
			// The bonus depends on both the unit level and the skill level.
			value += skillDef.GetResistanceBonus(level, skill.level, _damageType, partyOnly);
		}
		
		return value;

	}

	public float GetPassiveSkillBonus(SkillStatsType statType, bool partyOnly = false) {
		float value = 0;

		foreach(Skill skill in skills) {
			if(!skill.isOn) continue;

			SkillAsset skillDef = DataAsset.Instance.def.GetSkill(skill.skillCode);

			// No skill-type filter here: every enabled skill is asked for its stat bonus.
			value += skillDef.GetStatBonus(level, skill.level, statType, partyOnly, false);
		}

		return value;
	}

	public float ArmorBonus(){
		float value = 0;
		// Adds the equipment armor percentage to the passive armor resistance.
		value += GetEquipmentBuffBonus(BuffPropertyType.ArmorPercent);

		value += GetPassiveSkillResBonus(ResistType.armor);

		return value;
	}

	public float Armor(){
		// Adds the asset's base armor resistance to the bonus.
		return Resist.GetResistValue(ResistType.armor) + ArmorBonus();
	}

	public float GetDodgeBonus(){
		float value = 0;
		return value;
	}

	public float GetDodgeChance(){
		return unitAsset.dodgeChance;
	}
	
	public float GetCritChance() {
		// Starts from the global base crit chance and adds equipment crit bonuses.
		float baseVal = DataAsset.Instance.def.formulas.gameConstants.baseCritChance;
		float bonus = GetEquipmentBuffBonus(BuffPropertyType.CritChance);
		return baseVal + bonus;
	}

	public float GetCritBonus() {
		return GetEquipmentBuffBonus(BuffPropertyType.CritChance);
	}
	
	public bool CanEquipWeapon(Weapon weapon){
		// Allowed only when the weapon class matches the unit's. EquipWeapon does not check this
		// itself.
		return unitAsset.weaponClassType == weapon.weaponDef.weaponClass;
	}
	
	public event EquippmentChangedEventHandler EquipmentChangedEvent;
	
	public void EquipWeapon(Weapon weapon){
		// Unequipping first clears the old item's equippedOn and raises the event with an empty
		// weapon slot, so listeners get two events per equip.
		UnEquipWeapon();
		equipedWeapon = weapon;
		weapon.equippedOn = unitCode;
		
		if(EquipmentChangedEvent != null){
			EquipmentChangedEvent(equipedWeapon, equipedArmor);
			
		}
	}
	
	public void UnEquipWeapon(){
		// With nothing equipped, this only raises the event.
		if(equipedWeapon != null)
			equipedWeapon.equippedOn = UnitCode.None;
		
		equipedWeapon = null;
		if(EquipmentChangedEvent != null){
			EquipmentChangedEvent(equipedWeapon, equipedArmor);
			
		}
	}
	
	public bool CanEquipArmor(Armor armor){
		// Allowed only when the armor class matches the unit's. EquipArmor does not check this
		// itself.
		return unitAsset.armorClassType == armor.armorDef.armorClass;
	}
	
	public void EquipArmor(Armor armor){
		// Follows the same two-event sequence as EquipWeapon.
		UnEquipArmor();
		equipedArmor = armor;
		armor.equippedOn = unitCode;
		
		if(EquipmentChangedEvent != null){
			EquipmentChangedEvent(equipedWeapon, equipedArmor);
			
		}
	}
	
	public void UnEquipArmor(){
		if(equipedArmor != null)
			equipedArmor.equippedOn = UnitCode.None;
		
		equipedArmor = null;
		if(EquipmentChangedEvent != null){
			EquipmentChangedEvent(equipedWeapon, equipedArmor);
			
		}
	}
	
	public event LevelChangedEventHandler LevelChangedEvent;

	public int Level {
		get { return level; }
		set {
			// Setting the same level does nothing: the skills are not updated and no event fires.
			if(level == value) return;
			level = value;
			// Skills are re-levelled before the event, so listeners see the new skill levels.
			SetMonsterDefenceSkillLevels();
			if(LevelChangedEvent != null){
				LevelChangedEvent(level);
			}
		}
	}

	[JsonIgnore]
	public int Experience{
		get { return experience; }
		set { experience = value; }
	}

	[JsonIgnore]
	public int SellValue {
		get {
			int max = DataAsset.Instance.def.formulas.gameConstants.GetMaxSellPrice(Rarity);
			if(unitType == UnitType.Monster) {
				// Monsters sell for level squared times goldMult, capped, e.g. level 10 and
				// goldMult 2.5 give 250.
				int val = (int)(level * level * unitAsset.goldMult);
				return val > max ? max : val;
			} else if(unitType == UnitType.Defense) {
				int val = unitAsset.craftingRecipe.GetItemSellValue(level, Rarity);
				return val > max ? max : val;
			}
			// Heroes and any other type sell for 0.
			return 0;
		}
	}

	[JsonIgnore]
	public int ClassType {
		get { return (int)unitAsset.roleType; }
	}

	[JsonIgnore]
	public int MaxLevel {
		get { return unitAsset.maxLevel; }
	}

	public TeamMemberDef CreateTeamMember(int row, int column) {
		TeamMemberDef teamMember = new TeamMemberDef();
		teamMember.row = row;
		teamMember.column = column;
		teamMember.unitCode = unitCode;

		teamMember.skills = new List<SkillLevelDef>();
		teamMember.level = level;
		teamMember.hp = -1;

		// Empty slots become placeholder items with the None code, so the team member always has a
		// weapon object and an armor set object.
		if(equipedWeapon  == null) {
			// Construct the "none" weapon
			teamMember.weapon = new Weapon();
			teamMember.weapon.weaponCode = WeaponCode.None;
		} else teamMember.weapon = equipedWeapon.Clone();
		if(equipedArmor == null) {
			// Construct the "none" armor
			teamMember.armorSet = new Armor();
			teamMember.armorSet.armorSetCode = ArmorSetCode.None;
		}
		else teamMember.armorSet = equipedArmor.Clone();

		foreach(Skill skill in skills) {
			// Only enabled skills go into the team member.
			if(!skill.isOn) continue;

			teamMember.skills.Add(new SkillLevelDef(skill.skillCode, skill.level, skill.skillDef));
		}

		return teamMember;
	}

	public void SetMonsterDefenceSkillLevels() {
		// Heroes keep their own skill levels.
		if(unitType == UnitType.Hero) return;

		// Monsters use the monster formula; every other non-hero type uses the defense formula.
		int newLevel = unitType == UnitType.Monster ? 
			DataAsset.Instance.def.formulas.GetMonsterSkillLevel(level) : 
				DataAsset.Instance.def.formulas.GetDefenseSkillLevel(level);
		
		foreach(Skill skill in skills) {
			// Every skill gets the same level and is switched on.
			skill.level = newLevel;
			skill.isOn = true;
		}
	}

	public Skill GetSkill(SkillCode skillCode) {
		foreach(Skill skill in skills) {
			// Returns the first match, or null if none matches.
			if(skill.skillCode == skillCode) return skill;
		}
		return null;
	}

	public List<Skill> GetSkillsOfType(SkillType skillType) {
		List<Skill> skillsOfType = new List<Skill>();
		foreach(Skill skill in skills) {
			// Reads skill.skillDef, so InitDataDef must have linked the skills first.
			if(skill.skillDef.skillType == skillType) skillsOfType.Add(skill);
		}
		return skillsOfType;
	}
	
	[JsonIgnore]
	public virtual Sprite Icon {
		get {
			return unitAsset.icon;
		}
	}

	[JsonIgnore]
	public Sprite SmallIcon {
		get {
			return unitAsset.smallIcon;
		}
	}

	[JsonIgnore]
	public string Name {
		get {
			return unitAsset.UnitName;
		}
	}

	[JsonIgnore]
	public Rarity Rarity {
		get {
			return unitAsset.rarity;
		}
	}

	[JsonIgnore]
	public string Description {
		get {
			return unitAsset.Description;
		}
	}

	[JsonIgnore]
	public WeaponClassType WeaponClassType {
		get {
			return unitAsset.weaponClassType;
		}
	}

	[JsonIgnore]
	public ArmorClassType ArmorClassType {
		get {
			return unitAsset.armorClassType;
		}
	}

	[JsonIgnore]
	public float Initiative {
		get {
			return unitAsset.initiative;
		}
	}

	[JsonIgnore]
	public ResistDef Resist {
		get {
			return unitAsset.resist;
		}
	}

	public float GetResistanceTotal(ResistType resType) {
		DamageType _damageType = DamageTypeUtil.FromResType(resType);

		// Adds the asset's base resistance to the equipment and passive skill bonuses.
		float baseVal = Resist.GetResistValue(_damageType);
		float bonus = GetResistanceBonus(resType);
		return baseVal + bonus;
	}

	public float GetResistanceBonus(ResistType resType){
		float value = GetEquipmentResistBonus(resType);
		value += GetPassiveSkillResBonus(resType);
		
		return value;
	}
	
	#region ICombineItem
	
	public float GetBonusMultiplier(CombineItem combineItem) {
		// Only a matching class type gets the global same-type bonus; any other pairing gives 0.
		return combineItem.ClassType == ClassType ? 
			DataAsset.Instance.def.formulas.gameConstants.combineSameTypeBonus : 0;
	}
	#endregion
}
