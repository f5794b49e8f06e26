/*
 * Holds one combatant's battle state (hit points, bonus shield, skills, turn model and stat block)
 * and raises events when that state changes. Damage flows from CalcDamage (attack/defense,
 * resistance, reduction) into ApplyDamage, which takes the shield cut through DamageSheild and
 * then writes the hp setter. When hp reaches zero, the setter calls Killed, which may auto-revive
 * or defer death while StartApply/EndApply bracket an application. Init builds the turn model,
 * stats and skills in order before gear cooldown bonuses and the name. Cloning runs BasicClone,
 * then CloneInto, then PostCloneInto, which resolves unit references once every clone exists.
 */
using System;
using System.Collections.Generic;
using Renromex.MageLite;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class BUnitModel
{
public Hero hero;
public bool summoned;
/// <summary>
/// Living duplicates owned by this unit; each one points back through mirrorImageOwner, and
/// KillMirrorImages and Killed keep both sides in step.
/// </summary>
public List<BUnitModel> mirrorImages = new List<BUnitModel>();
public bool hiddenUnit;
public BUnitModel mirrorImageOwner;
public int mirrorImageIndex;
public int duplicateIndex = -1;
public string skillStackName;
[HideInInspector]
public TeamMemberDef teamMember;
[HideInInspector]
public BTeamModel team;
/// <summary>
/// Reads through CombatModel, so it needs team assigned first.
/// </summary>
public DRandom random { get{ return CombatModel.random; } }
public BUnitCombatStats combatStats = new BUnitCombatStats();
public BUnitTurnModel turn;
public BUnitModelStats stats;
public List<BSkillModel> passiveSkills = new List<BSkillModel>();
public List<BSkillModel> activeSkills = new List<BSkillModel>();
public List<BSkillModel> allSkills = new List<BSkillModel>();
public BSoulSkillModel soulSkill;
public byte uniqueID;
public int stunCount;
public int usedSoulSkillCount;
private ObscuredInt _bonusHPSheild;

public string name;

public bool inGraveyard;

public int disableSoulSkillCount;

public BUnitModel()
{
}

public bool IsMirrorImage {
	get {
		return mirrorImageOwner != null;
	}
}

public event DirectlyApplyDamageDelegate OnDirectlyApplyDamage;

/// <summary>
/// Scans allSkills in index order, then each skill's apply groups, then their effects, and returns
/// the first effect whose op matches; on a miss all three outputs are null and the result is false.
/// </summary>
public bool GetSkillWithOp(EffectModelOp op, out BSkillModel outSkill, out SkillApplyToGroup outApplyTo, out EffectModelDef outEffect)
{
	foreach (var skill in this.allSkills)
	{
		var applyTo = skill.skillAsset.applyTo;
		foreach(var group in applyTo)
		{
			foreach(var effect in group.effects)
			{
				if (effect.op == op)
				{
					outSkill = skill;
					outApplyTo = group;
					outEffect = effect;
					return true;
				}
			}
		}
	}
	outSkill = null;
	outApplyTo = null;
	outEffect = null;
	return false;
}

public UnitCode unitCode {
	get {
		return this.unitAsset.unitCode;
	}
}

public BCombatModel CombatModel {
	get {
		return this.team.combat;
	}
}

public event CommandHandler OnStartCommand;
public event CommandHandler OnProcessCommand;
public event CommandHandler OnUndoCommand;
public event BasicHandler OnKilled;

public event AutoRevivedHandler OnAutoRevived;

public event ShieldStateChangedHandler OnSheildStateChanged;

public event BasicHandler OnShieldHit;

public event BasicHandler OnDestroy;

public event ReviveHandler OnRevive;

public event SpawnMageHandler OnSpawnMage;

public event DamagedHandler OnCoverDamage;

public event DamagedHandler OnGuardDamage;

public event RescueHandler OnRescue;

public void TriggerRescue()
{
	if (this.OnRescue != null)
	{
		// Passes the unit's current guard target from stats as the covering unit.
		this.OnRescue(this, stats.guardTarget);
	}
}

public void TriggerGuardDamage(int damage, DamageType damageType)
{
	if (this.OnGuardDamage != null)
	{
		this.OnGuardDamage(damage, damageType);
	}
}

public void TriggerOnSpawnMage(BUnitModel spawnLocation) {
	if (this.OnSpawnMage != null) {
		this.OnSpawnMage (spawnLocation);
	}
}

public void TriggerStartCommand(BBaseCommand action)
{
	if (this.OnStartCommand != null)
	{
		this.OnStartCommand(action);
	}
}

public void TriggerProcessCommand(BBaseCommand action)
{
	if (this.OnProcessCommand != null)
	{
		this.OnProcessCommand(action);
	}
}

public void TriggerUndoCommand(BBaseCommand action)
{
	if (this.OnUndoCommand != null)
	{
		this.OnUndoCommand(action);
	}
}

public void TriggerCoverDamage(int damage, DamageType damageType)
{
	if (this.OnCoverDamage != null)
	{
		this.OnCoverDamage(damage, damageType);
	}
}
public bool Targetable {
	get {
		return true;
	}
}
public bool HasMirrorImage ()
{
	return false;
}

public UnitAsset unitAsset {
	get {
		return this.teamMember.unitAsset;
	}
}

public int level {
	get {
		return this.teamMember.level;
	}
}

public int row {
	get {
		return this.teamMember.row;
	}
}

public int col {
	get {
		return this.teamMember.column;
	}
}

public int column {
	get {
		return this.teamMember.column;
	}
}

/// <summary>
/// Ratio of hp to maxHP, passed through PvpSyncUtil.FixFloat; the turn model receives this value on
/// every hp change.
/// </summary>
public float HPPercent {
	get {
		return PvpSyncUtil.FixFloat ((float)hp / (float)((int)stats.maxHP));
	}
}

public int maxHP {
	get {
		return (int)stats.maxHP;
	}
}

/// <summary>
/// Every hp write passes through this setter. It ignores writes in future combat with damage
/// ignored, and repeats of the current value. A dead unit stays dead on a non-positive value, while
/// a positive value brings it back. Values over maxHP are clamped, and values at or below zero
/// store 0 and run Killed. Example: maxHP 100, writing 120 stores 100; writing -15 to a living unit
/// stores 0 and kills it.
/// </summary>
public int hp {
	get {
		return (int)_hp;
	}
	
	set {
		if (this.CombatModel.isFutureCombat && this.CombatModel.ignoreFutureCombatDamage) {
			return;
		}
		if (value == (int)_hp) {
			return;
		}

		if (!this.IsAlive() && value <= 0)
		{
			return;
		}
		if (value > this.maxHP) {
			Debug.LogWarning("Hp > max");
			value = this.maxHP;
		}
		_hp = value;
		if (value <= 0){
			_hp = 0;
			this.Killed();
		}
		this.turn.UnitHPChanged(this.HPPercent);
	}
}

/// <summary>
/// Starts at -1 so IsAlive is false until PostPassiveSkillActivate assigns real hp.
/// </summary>
private ObscuredInt _hp = -1;

public BTeamModel EnemyTeam{ get { return team.OtherTeam; }}

public bool IsAlive()
{
	return this.hp > 0;
}

public bool IsWall()
{
	foreach(BSkillModel skill in this.passiveSkills)
	{
		if(skill.SkillCode == SkillCode.Shared_Wall)
			return true;
	}
	return false;
}

/// <summary>
/// Plain ratio, without the FixFloat step that HPPercent uses.
/// </summary>
public float GetHPPerc()
{
	return (float) this.hp / (float) this.maxHP;
}
	
public bool HasActiveBuffs()
{
	return this.turn.HasActiveBuffs();
}

public bool CanCure()
{
	return this.turn.CanCure();
}
	
public bool IsStunned()
{
	return this.stunCount > 0;
}
	
/// <summary>
/// A limit of 0 or less means unlimited uses; with limit 2, the limit is reached once
/// usedSoulSkillCount hits 2.
/// </summary>
public bool ReachedActivationLimit()
{
	return (this.soulSkill.skillAsset.activationLimitPerBattle > 0) && this.usedSoulSkillCount >= this.soulSkill.skillAsset.activationLimitPerBattle;
}
	
/// <summary>
/// Reports 0 once the activation limit is reached, so the cooldown display stops at empty instead
/// of showing a ready skill.
/// </summary>
public float GetSoulSkillCooldownCounterPercent()
{
	if ((this.soulSkill.skillAsset.activationLimitPerBattle > 0) && this.usedSoulSkillCount >= this.soulSkill.skillAsset.activationLimitPerBattle) {
		return 0f;
	}
	return this.soulSkill.GetGetSoulSkillCooldownCounterPercent();
}

public int GetSoulSkillCooldownCounterCountdown()
{
	if ((this.soulSkill.skillAsset.activationLimitPerBattle > 0) && this.usedSoulSkillCount >= this.soulSkill.skillAsset.activationLimitPerBattle) {
		return 0;
	}
	return this.soulSkill.GetSoulSkillCooldownCounterCountdown();
}
	
/// <summary>
/// Conditions are checked left to right: unit type, alive, and stun (unless the asset allows use
/// while stunned). The soul skill null check comes before the calls that dereference soulSkill,
/// followed by full cooldown, soul points, the activation limit, no disabling effects and available
/// targets.
/// </summary>
public bool CanUseSoulSkill()
{
	return (this.unitAsset.unitType == UnitType.Hero || this.unitAsset.unitType == UnitType.Monster) && this.IsAlive() && (!this.IsStunned () || this.unitAsset.canUseSoulSkillWhenStunned) && 
		this.soulSkill != null && 
		this.GetSoulSkillCooldownCounterPercent() >= 1f && 
		this.soulSkill.HasEnoughSoulPoints() &&
		!this.ReachedActivationLimit() && disableSoulSkillCount <= 0 && this.soulSkill.hasTargets;
}

/// <summary>
/// Decreases raise OnShieldHit. The state event fires false whenever the new value is 0, and true
/// only on a change from zero or less to positive. Assigning the current value raises nothing.
/// </summary>
public int BonusHPSheild {
	get {
		return (int)this._bonusHPSheild;
	}
	
	set {
		if (value == (int)this._bonusHPSheild) {
			return;
		}

		if (value < (int)this._bonusHPSheild && this.OnShieldHit != null) {
			this.OnShieldHit();
		}
			
		bool boolHpSheild = (int)this._bonusHPSheild > 0;
		this._bonusHPSheild = value;

		if(this.OnSheildStateChanged != null) {
			if((int)this._bonusHPSheild == 0) {
				this.OnSheildStateChanged(false);
			}else if(!boolHpSheild && (int)this._bonusHPSheild > 0) {
				this.OnSheildStateChanged(true);
			}
		}
	}
}

/// <summary>
/// While targeted, a death that could auto-revive is deferred; EndApply then runs the deferred
/// Killed once.
/// </summary>
public void StartApply()
{
	this.isTargeted = true;
}

public void EndApply()
{
	this.isTargeted = false;
	if (this.killedWhileTargeted) {
		this.killedWhileTargeted = false;
		Killed ();
	}
}

private bool isTargeted;

private bool killedWhileTargeted;

private bool CanAutoRevive()
{
	return this.stats.autoReviveOnKilled || this.stats.defyDeathChance > 0;
}

/// <summary>
/// A magic-jar revive always succeeds once: it restores the stored hp, then cures, strips buffs and
/// clears the flag and amount. Otherwise defy death rolls against its chance and leaves 1 hp, and
/// each success lowers the chance by 0.05, for example 0.20 to 0.15. Both revive through the hp
/// setter, which accepts a positive value on a dead unit.
/// </summary>
private bool CheckAutoRevive()
{
	if (this.stats.autoReviveOnKilled)
	{
		hp = (int)this.stats.autoReviveOnKilledHP;
		Cure ();
		RemoveBuffs ();
	
		if(OnAutoRevived != null)
		{
			OnAutoRevived.Invoke(BAutoReviveType.magicJar, (int)this.stats.autoReviveOnKilledHP);
		}
			
		stats.autoReviveOnKilled = false;
		stats.autoReviveOnKilledHP = 0;
		return true;
	}
	else if (this.stats.defyDeathChance > 0 && 
		CombatModel.random.Range(0, 1f) < this.stats.defyDeathChance)
	{
		this.stats.defyDeathChance -= 0.05f;

		hp = 1;

		if(OnAutoRevived != null)
		{
			OnAutoRevived.Invoke(BAutoReviveType.defyDeath, 1);
		}
		return true;
	}

	return false;
}

/// <summary>
/// Reached from the hp setter with _hp already 0. When revival is possible during an application,
/// only a flag is set, so the unit reads as dead until EndApply retries.
/// </summary>
private void Killed()
{
	if (isTargeted && CanAutoRevive ()) {
		killedWhileTargeted = true;
		return;
	}

	if (CheckAutoRevive ()) {
		return;
	}

	// Teardown order: images die and rebirth fire strikes first, status effects are cleared, soul
	// charge is updated for both teams, the enemy's selection moves off this unit, the owner link
	// is dropped, and only then do OnKilled listeners run.
	KillMirrorImages ();
	TryFireOfRebirthDamage ();
	Cure ();
	RemoveBuffs ();
	this.turn.RemovePassiveTargetCommands ();
	this.team.soulSkillCharge.TeamMemberKilled (this);
	this.team.OtherTeam.soulSkillCharge.TargetKilled (this);
	if (this.team.OtherTeam.SelectedEnemyUnit == this) {
		this.team.OtherTeam.SelectedEnemyUnit = this.team.GetFirstSelectUnit ();
	}

	if(mirrorImageOwner != null)
	{
		mirrorImageOwner.mirrorImages.Remove(this);
	}

	if (OnKilled != null)
		OnKilled ();
}

/// <summary>
/// Hits every living, non-hidden enemy once. The base damage goes through the target's CalcDamage
/// with this unit's level and attack, is rounded up, and is applied as main damage.
/// OnDirectlyApplyDamage is then raised on the target.
/// </summary>
private void TryFireOfRebirthDamage()
{
	if (this.stats.HasFireOfRebirthDamage ()) {
		DamageType damageType = DamageType.Fire;
		foreach(BUnitModel unit in this.team.OtherTeam.units)
		{
			if (unit.IsAlive () && !unit.hiddenUnit) {
				bool highResistance;
				float baseDamage = this.stats.GetFireOfRebirthDamage ();
				baseDamage = unit.CalcDamage (baseDamage, this.level, unit.level, 
					this.stats.attack, unit.stats.defense, 
					damageType, out highResistance, 0);
				int dmgInt = Mathf.CeilToInt (baseDamage);

				unit.ApplyDamage (this, this.stats.fireOfRebirthSkill, damageType,
					dmgInt, BApplyDamageType.Main);

				if (unit.OnDirectlyApplyDamage != null) {
					unit.OnDirectlyApplyDamage (dmgInt, damageType);
				}
			}
		}
	}
}

/// <summary>
/// Active skills are searched before the soul skill; null if neither matches.
/// </summary>
public BSkillModel GetActiveSkill(SkillCode skillCode)
{
	foreach(BSkillModel skillModel in this.activeSkills)
	{
		if(skillModel.SkillCode == skillCode)
		{
			return skillModel;
		}
	}
	if(this.soulSkill != null && this.soulSkill.SkillCode == skillCode)
	{
		return this.soulSkill;
	}
	return null;
}

/// <summary>
/// Gives same-code units on a team distinct letters. An unnamed earlier duplicate is first named
/// "A", then this unit takes the first free letter. Example: an unnamed twin and one named "B"
/// leave this unit "C". Units without a duplicate, mirror images, and cases where all nine letters
/// are taken keep an empty name.
/// </summary>
private void UpdateDuplicateName(BTeamModel team)
{
	skillStackName = string.Empty;

	if (this.IsMirrorImage) {
		return;
	}

	string[] names = new string[] {"A", "B", "C", "D", "E", "F", "G", "H", "I"};

	List<string> possibleNames = new List<string> ();
	possibleNames.AddRange (names);

	bool squadDupe = false;
	foreach(BUnitModel unit in team.units)
	{
		if (unit == this) {
			continue;
		}
		if(unit.unitCode == this.unitCode)
		{
			squadDupe = true;
			if (string.IsNullOrEmpty (unit.skillStackName)) {
				unit.skillStackName = "A";
				possibleNames.Remove ("A");
			}
			possibleNames.Remove (unit.skillStackName);
		}
	}

	if (squadDupe && possibleNames.Count > 0) {
		skillStackName = possibleNames [0];
	}
}

/// <summary>
/// skillIndex equals the skill's position in allSkills; the byte cast wraps past 255 skills.
/// </summary>
private void AddToAllSkills(List<BSkillModel> skills)
{
	foreach(BSkillModel skill in skills)
	{
		skill.skillIndex = (byte)allSkills.Count;
		this.allSkills.Add(skill);
	}
}
/// <summary>
/// Appends without clearing, so the order is passives, actives, then soul skill, and it runs once
/// per unit; CloneInto calls it on a fresh clone.
/// </summary>
public void FillAllSkills()
{
	AddToAllSkills(this.passiveSkills);
	AddToAllSkills(this.activeSkills);
	if (soulSkill != null)
	{
		this.soulSkill.skillIndex = (byte)allSkills.Count;
		this.allSkills.Add(this.soulSkill);
	}
}

/// <summary>
/// The turn model is created before team and stats, and the unique id comes from the combat
/// counter.
/// </summary>
public void Init(TeamMemberDef teamMember, BTeamModel team)
{
	this.turn = new BUnitTurnModel();
	this.turn.Init(this);

	
	this.team = team;
	this.teamMember = teamMember;

	this.uniqueID = team.combat.GetNextUniqueUnitIDCounter ();

	//Hiding in combat
	if(this.teamMember.unitAsset.unitCode == UnitCode.PotionUser)
	{
		hiddenUnit = true;
	}
	
	this.stats = new BUnitModelStats();
	this.stats.Init(this, teamMember);
	
	if(teamMember.skills.Count == 0)
	{
	}
	else
	{
		foreach(SkillLevelDef skillLevel in teamMember.skills)
		{
			// For PotionUser, an active skill becomes its soul skill instead of entering
			// activeSkills.
			if(skillLevel.SkillAsset.skillType == SkillType.Active)
			{
				if (this.unitCode == UnitCode.PotionUser) {
					this.soulSkill = new BSoulSkillModel ();
					soulSkill.Init(this, skillLevel.SkillAsset, skillLevel.level);
				}else{
					BSkillModel skillModel = new BSkillModel();
					skillModel.Init(this, skillLevel.SkillAsset, skillLevel.level);
					this.activeSkills.Add(skillModel);
				}
			}
			else if(skillLevel.SkillAsset.skillType == SkillType.Soul)
			{ 
				//soulSkill
				this.soulSkill = new BSoulSkillModel();
				this.soulSkill.Init(this, skillLevel.SkillAsset, skillLevel.level);
			}
			else if(skillLevel.SkillAsset.skillType == SkillType.Passive)
			{
			}
		}
	}

	// Runs after the skill loop because it scales cooldowns on activeSkills.
	BUnitModelGearStatsBuff.AddGearSkillBonus (this.stats, this.teamMember);

	// Example: a unit at row 1, column 2 is named "<unitCode>(1:2)".
	name = teamMember.unitCode + "(" + row + ":" + col + ")";
	UpdateDuplicateName (team);
}

public void PostPassiveSkillActivate()
{	
	// A negative stored hp means start at full health; otherwise current hp above max is clamped,
	// else the stored hp is applied through the setter.
	if (teamMember.hp < 0) {
		hp = (int)stats.maxHP;
	} else if (hp > (int)stats.maxHP) {
		hp = (int)stats.maxHP;
		UnityEngine.Debug.Log (teamMember.UnitName + ". Hp(" + hp + ") > max hp(" + stats.maxHP + ")");
	} else {
		hp = teamMember.hp;
		UnityEngine.Debug.Log (teamMember.UnitName + ". Hp SET (" + hp + "), should be -1?");
	}
}

/// <summary>
/// Dead units do not tick; stunned units advance the turn model but their active skill timers stay
/// frozen.
/// </summary>
public void Update(float timeStep)
{
	if (!IsAlive()) {
		return;
	}

	this.turn.Update(timeStep);

	if(!IsStunned())
	{
		foreach(BSkillModel skill in this.activeSkills)
		{
			skill.Update(timeStep);
		}
	}
}

/// <summary>
/// Sorts the whole list, including entries from earlier calls, by time in descending order; a dead
/// or stunned unit adds nothing but still sorts.
/// </summary>
public void FillReadySkills(List<BSkillModel> readySkills)
{
	if (this.IsAlive() && !IsStunned())
	{
		foreach(BSkillModel skill in this.activeSkills)
		{
			if(skill.IsReady())
			{
				readySkills.Add(skill);
			}
		}
	}
	readySkills.Sort(delegate(BSkillModel x, BSkillModel y) {
		return y.time.CompareTo(x.time);
	});
}

/// <summary>
/// Returns damage left after the shield. Example: shield 30 against 50 leaves the shield at 0 and
/// returns 20; shield 80 against 50 leaves 30 and returns 0. A dead unit absorbs everything and
/// returns 0.
/// </summary>
private int DamageSheild(int dmg)
{
	if (!this.IsAlive())
	{
		return 0;
	}
	if(BonusHPSheild <= 0)
	{
		return dmg;
	}
	if(BonusHPSheild >= dmg)
	{	
		BonusHPSheild -= dmg;
		return 0;
	}
	dmg -= BonusHPSheild;
	BonusHPSheild = 0;
	return dmg;
}
	
/// <summary>
/// Requires a non-null attacker. Lifetime stats, soul charge and the return value use the
/// post-shield amount, while combatStats use realDamage capped at remaining hp. Example: hp 40 hit
/// for 100 returns 100 but records 40.
/// </summary>
public int ApplyDamage(BUnitModel attacker, BSkillModel skill, DamageType damageType, int damageAmount, BApplyDamageType applyType)
{
	if (this.hiddenUnit) {
		return 0;
	}
	if(!this.IsAlive())
	{
		return 0;
	}
	if(damageAmount < 0)
	{
		return 0;
	}
	damageAmount = DamageSheild(damageAmount);
	int realDamage = damageAmount;
	if(damageAmount > hp)
	{
		realDamage = hp;
	}
	this.hp -= damageAmount;
	
	if(attacker.hero != null)
	{
		attacker.hero.lifetimeStats.totalDamageDealt += damageAmount;
		
		if(damageAmount > attacker.hero.lifetimeStats.biggestHit)
		{
			attacker.hero.lifetimeStats.biggestHit = damageAmount;
		}
	}
	
	if(this.hero != null)
	{
		this.hero.lifetimeStats.totalDamageReceived += damageAmount;
	}
	attacker.team.soulSkillCharge.AttackTarget(skill, attacker, damageAmount);
	this.team.soulSkillCharge.Attacked(this, damageAmount);
	
	if (applyType == BApplyDamageType.Main && damageAmount > 0) {
		turn.OnDamaged(damageAmount);
	}
	// Kill credit is checked after the hp write, so a death deferred by Killed still counts here
	// because hp is already 0.
	if(!this.IsAlive())
	{
		if(attacker.hero != null)
		{
			attacker.hero.lifetimeStats.kills++;
		}
		attacker.turn.OnKilledTarget();
		this.turn.OnKilled();
	}
	attacker.combatStats.totalDamageApplied += realDamage;
	this.combatStats.totalDamageReceived += realDamage;
	return damageAmount;
}

public void BonusHealthSheild(int hpAmount)
{
	BonusHPSheild += hpAmount;
}

public int Heal(BUnitModel healer, int healAmount, bool isHealtRegen = false)
{
	if(!this.IsAlive())
	{
		return 0;
	}
	if(healAmount < 0)
	{
		return 0;
	}

	// Grievous wounds zero every heal on the player team, but the heal still proceeds and reports
	// 0.
	if (CombatModel.grievousWoundsEnabled && this.team.IsPlayerTeam) {
		healAmount = 0;
	}
	
	// Caps the heal at missing health. Example: hp 90 of 100 healed by 25 applies and returns 10.
	if(hp + healAmount > (int)stats.maxHP)
	{
		healAmount = (int)stats.maxHP - hp;
	}
	this.hp += healAmount;
	
	if(this.hero != null)
	{
		this.hero.lifetimeStats.totalDamageHealed += healAmount;
		
		if(healAmount > this.hero.lifetimeStats.biggestHeal)
		{
			this.hero.lifetimeStats.biggestHeal = healAmount;
		}
	}
	
	if(healer != null)
	{
		healer.combatStats.totalHealAmount += healAmount;
	}
	return healAmount;
}
	
public void Cure()
{
	this.turn.Cure();
}

/// <summary>
/// Brackets the turn so deaths during it that can auto-revive are handled by EndApply after the
/// turn finishes.
/// </summary>
public void NextTurn(BApplySkillModel turnModel)
{
	this.StartApply();
	this.turn.NextTurn(turnModel);
	this.EndApply();
}

/// <summary>
/// The count includes one for a removed shield; pending next-attack modifiers are reset and mirror
/// images die too.
/// </summary>
public int RemoveBuffs()
{
	var result = this.turn.RemoveBuffs();
	if(BonusHPSheild > 0)
	{
		result++;
		BonusHPSheild = 0;
	}
	
	stats.nextTurnIncreasesDodgeChance = 0;
	stats.reduceNextAttackDamagePercent = 0f;
	stats.nextAttackReflectDamagePercent = 0;
	
	stats.nextAttackExtraDamageAmount = 0;
	stats.guardWhenNextAllyAttacked = false;
	
	stats.RemoveAllPopIncreasedDamageForAttack ();

	KillMirrorImages ();
	return result;
}

/// <summary>
/// Goes through the hp setter, so a non-positive value on a dead unit does nothing, yet rebirth
/// damage and OnRevive still fire.
/// </summary>
public void Revive(int hp)
{
	this.hp = hp;
	TryFireOfRebirthDamage ();
	if(OnRevive != null)
	{
		OnRevive.Invoke(hp);
	}
}

/// <summary>
/// The target's own stats supply resistance and reduction. After level adjustment, attack/defense
/// and resistance, any negative result floors at 0, and double-damage mode doubles the final value.
/// </summary>
public float CalcDamage(
	float baseDamage,
	int attackerLevel, int defenderLevel,
	float attack, float defense,
	DamageType damageType,
	out bool highResistance, float penetration)
{
	attack = DataAsset.Instance.def.formulas.UpdateAttackerAttack (attackerLevel, defenderLevel, attack);
	baseDamage = CalcAttackDefense (baseDamage, attack, defense);
	baseDamage = CalcRes (baseDamage, damageType, out highResistance, penetration);
	baseDamage = CalcDamageReduction (baseDamage);
	if(baseDamage < 0)
	{
		baseDamage = 0;
	}
	if (CombatModel.doubleDamageModeActive) {
		baseDamage = baseDamage * 2.0f;
	}
	return baseDamage;
}

private float CalcAttackDefense(float baseDamage, float attack, float defense)
{
	float mult = DataAsset.Instance.def.formulas.CalcAttackDefenseDamageMultiplier (
		attack, defense);
	// The multiplier is added to 1. Example: 0.25 turns 100 into 125.
	baseDamage = baseDamage * (1 + mult);
	return baseDamage;
}

/// <summary>
/// Penetration lowers resistance but floors it at 0, while negative resistance without penetration
/// raises damage. The cap applies last. Example: res 0.5 with penetration 0.2 gives 0.3, so 100
/// becomes 70, and highResistance is true because 0.3 reaches the threshold for a non-true damage
/// type.
/// </summary>
public float CalcRes(float baseDamage, DamageType damageType, out bool highResistance, float penetration)
{
	float res = stats.resistance.GetRes(damageType);

	float maxRes = GameConstantsDef.Instance.resistanceCap;
	if (penetration > 0) {
		res -= penetration;
		if (res < 0) {
			res = 0;
		}
	}
	if (res > maxRes) {
		res = maxRes;
	}
	baseDamage -= baseDamage * res;
	
	highResistance = false;
	if(damageType != DamageType.TrueDamage && res >= 0.3f)
	{
		highResistance = true;
	}
	return baseDamage;
}
	
public float CalcDamageReduction(float damageAmount)
{
	if(stats.reduceDamageReceivedPercent > 0f)
	{
		float oldDamage = damageAmount;
		// The reduced portion is rounded up. Example: 45 at 10% removes ceil(4.5) = 5, leaving 40.
		damageAmount = damageAmount - Mathf.CeilToInt(damageAmount * this.stats.reduceDamageReceivedPercent);
		if (!CombatModel.isFutureCombat) {
			CombatModel.DebugMessage ("Protect effect dmg: " + 
				stats.reduceDamageReceivedPercent.ToString ("0%") + " " + oldDamage + " => " + damageAmount + " hp");
		}
	}
	return damageAmount;
}

/// <summary>
/// Listeners run before the unit leaves allUnits.
/// </summary>
public void Destroy()
{
	if(OnDestroy != null)
	{
		OnDestroy();
	}
	CombatModel.allUnits.Remove (this);
}

/// <summary>
/// Only team and id are set; CloneInto and PostCloneInto fill the rest.
/// </summary>
public BUnitModel BasicClone(BTeamModel cloneTeam)
{
	return new BUnitModel()
	{
		team = cloneTeam,
		uniqueID = uniqueID
	};
}

public void SendToGraveyard()
{
	this.inGraveyard = true;
}

public bool IsInGraveyard()
{
	return this.inGraveyard;
}
	
/// <summary>
/// Skills are cloned to belong to the clone, then FillAllSkills rebuilds allSkills and indexes. hp
/// and shield are copied straight into the backing fields, so no setter logic, Killed or shield
/// events run. teamMember stays the same shared reference.
/// </summary>
public void CloneInto(BUnitModel clonedUnit, BTeamModel cloneTeam)
{
	var clonedUnit1 = clonedUnit;
	clonedUnit1.summoned = summoned;
	clonedUnit1.hiddenUnit = hiddenUnit;
	clonedUnit1.duplicateIndex = duplicateIndex;
	clonedUnit1.skillStackName = skillStackName;
	clonedUnit1.team = cloneTeam;
	clonedUnit1.teamMember = teamMember;
	clonedUnit1.inGraveyard = inGraveyard;
	clonedUnit1.disableSoulSkillCount = disableSoulSkillCount;

	clonedUnit1.combatStats = combatStats.Clone();
	clonedUnit1.stats = this.stats.Clone(clonedUnit1, cloneTeam.combat);

	if (this.soulSkill != null)
	{
		clonedUnit1.soulSkill = this.soulSkill.CloneSoulSkill(clonedUnit1);
	}
	else
	{
		clonedUnit1.soulSkill = null;

	}
	
	clonedUnit1.passiveSkills = new List<BSkillModel>();
	foreach(BSkillModel skillModel in this.passiveSkills)
	{
		clonedUnit1.passiveSkills.Add(skillModel.CloneSkillModel(clonedUnit));
	}
	
	clonedUnit1.activeSkills = new List<BSkillModel>();
	foreach(BSkillModel skillModel in this.activeSkills)
	{
		clonedUnit1.activeSkills.Add(skillModel.CloneSkillModel(clonedUnit));
	}
	
	clonedUnit1.FillAllSkills();
		
	clonedUnit1.uniqueID = uniqueID;
	
	clonedUnit1.stunCount = stunCount;
	clonedUnit1.usedSoulSkillCount = usedSoulSkillCount;
	clonedUnit1._bonusHPSheild = _bonusHPSheild;
	clonedUnit1._hp = _hp;
	
	clonedUnit1.name = name;
}

/// <summary>
/// The owner link is cleared before hp is zeroed, so the image's Killed does not remove it from the
/// list being iterated here.
/// </summary>
public void KillMirrorImages()
{
	foreach (var mirrorImage in mirrorImages) {
		mirrorImage.mirrorImageOwner = null;
		mirrorImage.hp = 0;
	}
	mirrorImages.Clear ();
}

/// <summary>
/// Call after every unit has a clone, because GetConvertUnit maps original units to their clones;
/// the turn model is cloned last against the finished unit.
/// </summary>
public void PostCloneInto(BUnitModel clonedUnit, BTeamModel cloneTeam)
{
	clonedUnit.mirrorImageOwner = cloneTeam.combat.GetConvertUnit (this.mirrorImageOwner);
	clonedUnit.mirrorImages = new List<BUnitModel>();
	for(int i = 0; i < this.mirrorImages.Count; i++)
	{
		BUnitModel mirrorOg = this.mirrorImages[i];
		clonedUnit.mirrorImages.Add(cloneTeam.combat.GetConvertUnit(mirrorOg));
	}
	clonedUnit.mirrorImageIndex = this.mirrorImageIndex;

	clonedUnit.turn = this.turn.Clone(clonedUnit);
}
	
public delegate void BasicHandler();
public delegate void DamagedHandler(int damage, DamageType damageType);
public delegate void RescueHandler(BUnitModel sender, BUnitModel coverUnit);
public delegate void CommandHandler(BBaseCommand action);
public delegate void ReviveHandler(int hp);
public delegate void AutoRevivedHandler(BAutoReviveType autoReviveType, int reviveHP);
public delegate void DirectlyApplyDamageDelegate(int damageAmount, DamageType type);
public delegate void ShieldStateChangedHandler(bool shieldOn);
public delegate void SpawnMageHandler(BUnitModel spawnLocation);

}
