/*
 * Holds a combat unit's per-battle stats and turns them into damage numbers. Init fills the base
 * values from the unit's asset, level, soul skill and gear, and it must run before anything reads
 * owner; Clone builds a separate copy for another combat model. Float stats are written through
 * properties that pass each value through PvpSyncUtil.FixFloat, and CalcAttackerDamage repeats
 * that call after each arithmetic step. The damage methods reset the one-shot modifiers they use
 * to zero, such as next-attack amounts, next-attack percents and reduced next-attack damage, so
 * each calculation call also changes state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;

public class BUnitModelStats {
    [NonSerialized]
    private UnitAsset unitAsset;
    /// <summary>
    /// The obscured integers from the anti-cheat library convert implicitly to and from int. maxHP
    /// starts at the asset's value for the level, and Init adds the soul-stone bonus to it.
    /// </summary>
    public ObscuredTypes.ObscuredInt maxHP;

    private ObscuredTypes.ObscuredInt level;
    [NonSerialized]
    public BUnitModel owner;
	/// <summary>
	/// The underscore fields are public, so writing one directly skips the FixFloat call that its
	/// matching property makes.
	/// </summary>
	public float _increaseMirrorImageHPPercent;
    public float _soulPowerAccumulationMultiplier;
    public float _initialSoulEnergy;
    public float _initiative;
    public float _reduceInitiative;
    public float _untargetableChance;
    public float _attack;
    public float _defense;
    public float _critChance;    
    /// <summary>
    /// _critDamageMultiplier defaults to 2; it is the only float stat here with a nonzero default.
    /// </summary>
    public float _critDamageMultiplier=2f;
    public float _dodgeChance;
    public float _damageMultiplier;
    public float _damageBonus;
    public float _reduceEnemyDodgeChanceBonus;
    public ObscuredTypes.ObscuredInt nextAttackExtraDamageAmount;
    public float _nextAttackExtraDamagePercent;
    public float _reduceNextAttackDamagePercent;
    public float _nextTurnIncreasesDodgeChance;
    public float _trueDamageChance;
    /// <summary>
    /// Of these counters, this class reads only disableHealTargetCount, in CanHealAndRevive; Clone
    /// copies all five.
    /// </summary>
    public ObscuredTypes.ObscuredInt agroCount;
    public ObscuredTypes.ObscuredInt immuneToCritsCount;
    public ObscuredTypes.ObscuredInt immuneToStunnedCount;
    public ObscuredTypes.ObscuredInt immuneToDamageCount;
    public ObscuredTypes.ObscuredInt disableHealTargetCount;
	public float _extraHealHP;
	public float _extraHealPercent;
	public float _stunDamageMultiplier;
	public float _defyDeathChance;
	public float _nextAttackReflectDamagePercent;
	public float _receiveMoreDamagePercent;
	public float _reduceTargetsDefenceOnAttackPercent;
	public List<BUnitModelStatsIncreaseDamageIfTargetHpLessThan> incDamageIfTargetHpLessThan=new List<BUnitModelStatsIncreaseDamageIfTargetHpLessThan>();

    // cover
    public float _coverDamagePercent;
    public int coverDamageCount;

	// zero defense
	public ObscuredTypes.ObscuredInt zeroDefenseCount;
    
	// reduce damage
	public float _reduceDamagePercent;

	// auto revive on kill
	public bool autoReviveOnKilled;
	public ObscuredTypes.ObscuredInt autoReviveOnKilledHP=0;

    // fire of rebirth
    public float minFireOfRebirthDamage;
    /// <summary>
    /// These two bound the roll in GetFireOfRebirthDamage, and HasFireOfRebirthDamage is false only
    /// when both are zero.
    /// </summary>
    public float maxFireOfRebirthDamage;
    public BSkillModel fireOfRebirthSkill;

	// on/off 
    public bool wallBlocked;

    // stat classes
    public BUnitModelStatsRes resistance = new BUnitModelStatsRes();
    /// <summary>
    /// Init fills resistance from the asset and gives penetration a zero entry for each elemental
    /// type; Clone clones both objects rather than sharing them.
    /// </summary>
    public BUnitModelStatsRes penetration = new BUnitModelStatsRes();

    // guard
    public BUnitModel guardTarget;
    /// <summary>
    /// Clone maps guardTarget through GetConvertUnit, so a copy refers to the matching unit of the
    /// cloned combat; it copies this count as is.
    /// </summary>
    public ObscuredTypes.ObscuredInt guardTargetCount;
    public bool guardWhenNextAllyAttacked;

    // increased damage for the next attacks
    public List<BIncreaseAttackDamageForTurnsCommand> increaseDamageForAttacksList = new List<BIncreaseAttackDamageForTurnsCommand>();

	// return reflect damage
	public List<BUnitModelStatsReflect> reflectMeleeAttacks = new List<BUnitModelStatsReflect>();
	public List<BUnitModelStatsReflect> reflectAttacks = new List<BUnitModelStatsReflect>();

	// bonus damage
	public List<BUnitModelStatsBonusDamage> bonusDamageList = new List<BUnitModelStatsBonusDamage>();
	/// <summary>
	/// CalcTotalDamage sums bonusDamageList, while CalcBonusDamage applies bonusDamageForAttackType
	/// by damage type.
	/// </summary>
	public List<BUnitModelStatsBonusDamage> bonusDamageForAttackType = new List<BUnitModelStatsBonusDamage>();
	// when damaging same target increases
	public List<BIncreaseAttackDamageForTarget> increaseAttackDamageForTargetList = new List<BIncreaseAttackDamageForTarget>();

    // Counter Damage
	public ObscuredTypes.ObscuredInt minDodgeCounterDamage;
	/// <summary>
	/// The dodge counter range and the flat bonus feed only the parameterless GetCounterDamage.
	/// </summary>
	public ObscuredTypes.ObscuredInt maxDodgeCounterDamage;
	public ObscuredTypes.ObscuredInt bonusCounterDamage;

	// damage type counter damage
    public List<BUnitModelDamageTypeCounter> damageTypeCounters = new List<BUnitModelDamageTypeCounter>();

    /// <summary>
    /// OnRagePotionChanged reports true when the first positive increase enters an empty
    /// increaseDamageForAttacksList. It reports false when PopIncreasedDamageForAttack empties that
    /// list.
    /// </summary>
    public delegate void RagePotionChangedDelegate(bool isOn);
	public event RagePotionChangedDelegate OnRagePotionChanged;
	
	public float increaseMirrorImageHPPercent
    {
        get {return _increaseMirrorImageHPPercent;}
        set { this._increaseMirrorImageHPPercent = PvpSyncUtil.FixFloat(value); }
    }

    public float soulPowerAccumulationMultiplier
    {
        get { return _soulPowerAccumulationMultiplier; }
        set { this._soulPowerAccumulationMultiplier = PvpSyncUtil.FixFloat(value); }
    }

    public float initialSoulEnergy
    {
        get { return _initialSoulEnergy; }
        set { this._initialSoulEnergy = PvpSyncUtil.FixFloat(value); }
    }

    public float initiative {
        get { return _initiative; }
        set { this._initiative = PvpSyncUtil.FixFloat(value); }
    }

	public float reduceInitiative
	{
		get { return _reduceInitiative; }
		set { this._reduceInitiative = PvpSyncUtil.FixFloat(value); }
    }

    public float untargetableCount
    {
        get { return _untargetableChance; }
        set { this._untargetableChance = PvpSyncUtil.FixFloat(value); }
    }

    public float attack
    {
        get { return _attack; }
        set { this._attack = PvpSyncUtil.FixFloat(value); }
    }

    public float defense
    {
        get { return _defense; }
        set { this._defense = PvpSyncUtil.FixFloat(value); }
    }

    public float critDamageMultiplier
    {
        get { return _critDamageMultiplier; }
        set { this._critDamageMultiplier = PvpSyncUtil.FixFloat(value); }
    }

    public float critChance
    {
        get { return _critChance; }
        set { this._critChance = PvpSyncUtil.FixFloat(value); }
    }

    public float dodgeChance
    {
        get { return _dodgeChance; }
        set { this._dodgeChance = PvpSyncUtil.FixFloat(value); }
    }

    public float damageMultiplier
    {
        get { return _damageMultiplier; }
        set { this._damageMultiplier = PvpSyncUtil.FixFloat(value); }
    }

    public float damageBonus
    {
        get { return _damageBonus; }
        set { this._damageBonus = PvpSyncUtil.FixFloat(value); }
    }

    public float reduceEnemyDodgeChanceBonus
    {
        get { return _reduceEnemyDodgeChanceBonus; }
        set { this._reduceEnemyDodgeChanceBonus = PvpSyncUtil.FixFloat(value); }
    }

    public float nextAttackExtraDamagePercent
    {
        get { return _nextAttackExtraDamagePercent; }
        set { this._nextAttackExtraDamagePercent = PvpSyncUtil.FixFloat(value); }
    }

    public float reduceNextAttackDamagePercent
    {
        get { return _reduceNextAttackDamagePercent; }
        set { this._reduceNextAttackDamagePercent = PvpSyncUtil.FixFloat(value); }
    }

    public float nextTurnIncreasesDodgeChance
    {
        get { return _nextTurnIncreasesDodgeChance; }
        set { this._nextTurnIncreasesDodgeChance = PvpSyncUtil.FixFloat(value); }
    }

    public float trueDamageChance
    {
        get { return _trueDamageChance; }
        set { this._trueDamageChance = PvpSyncUtil.FixFloat(value); }
    }

    public float extraHealHP
    {
        get { return _extraHealHP; }
        set { this._extraHealHP = PvpSyncUtil.FixFloat(value); }
    }

    public float extraHealPercent
    {
        get { return _extraHealPercent; }
        set { this._extraHealPercent = PvpSyncUtil.FixFloat(value); }
    }

    public float stunDamageMultiplier
    {
        get { return _stunDamageMultiplier; }
        set { this._stunDamageMultiplier = PvpSyncUtil.FixFloat(value); }
    }

    public float defyDeathChance
    {
        get { return _defyDeathChance; }
        set { this._defyDeathChance = PvpSyncUtil.FixFloat(value); }
    }

    public float nextAttackReflectDamagePercent
    {
        get { return _nextAttackReflectDamagePercent; }
        set { this._nextAttackReflectDamagePercent = PvpSyncUtil.FixFloat(value); }
    }

    public float receiveMoreDamagePercent
    {
        get { return _receiveMoreDamagePercent; }
        set { this._receiveMoreDamagePercent = PvpSyncUtil.FixFloat(value); }
    }

    public float reduceTargetsDefenceOnAttackPercent
    {
        get { return _reduceTargetsDefenceOnAttackPercent; }
        set { this._reduceTargetsDefenceOnAttackPercent = PvpSyncUtil.FixFloat(value); }
    }

    public float coverDamagePercent
    {
        get { return _coverDamagePercent; }
        set { this._coverDamagePercent = PvpSyncUtil.FixFloat(value); }
    }

    public float reduceDamageReceivedPercent
    {
        get { return _reduceDamagePercent; }
        set { this._reduceDamagePercent = PvpSyncUtil.FixFloat(value); }
    }


    /// <summary>
    /// True when either bound is nonzero, so a range of 0 to 40 still counts.
    /// </summary>
    public bool HasFireOfRebirthDamage(){
        return minFireOfRebirthDamage!=0 || maxFireOfRebirthDamage!=0;
    }

    public float GetFireOfRebirthDamage()
    {
        // Rolls between the min and max bounds on the owner's random source; callers can check
        // HasFireOfRebirthDamage first.
        return owner.random.Range(minFireOfRebirthDamage, maxFireOfRebirthDamage);
    }

    // adds up all additional pieces of damage
    public float CalcTotalDamage()
    {
        // Starts from damageBonus and adds the raw amount of every bonusDamageList entry, ignoring
        // isPercent and damageType. For example, damageBonus 5 with entries 10 and 3 gives 18, and
        // an empty list gives damageBonus alone.
        float total=damageBonus;
        foreach (BUnitModelStatsBonusDamage item in bonusDamageList)
        {
            total += item.amount;
        }
        return PvpSyncUtil.FixFloat(total);
    }

	public bool CanHealAndRevive()
	{
		// Any positive disableHealTargetCount blocks healing and revival; zero or a negative value
		// allows both.
		return disableHealTargetCount<=0;
	}

    /// <summary>
    /// Wraps the arguments in a new counter entry, appends it and returns it. The condition list is
    /// stored by reference, so later changes to the caller's list show up here.
    /// </summary>
    public BUnitModelDamageTypeCounter AddDamageTypeCounter(List<DamageType> conditionDamageTypes, int minDamage, int maxDamage, DamageType counterDamageType)
    {
        BUnitModelDamageTypeCounter instance = new BUnitModelDamageTypeCounter();
        instance.conditionDamageTypes = conditionDamageTypes;
        instance.minDamage = minDamage;
        instance.maxDamage = maxDamage;
        instance.counterDamageType = counterDamageType;
        damageTypeCounters.Add(instance);

        return instance;
    }

    /// <summary>
    /// Returns one BCounterDamage for each counter whose condition list contains damageType, with a
    /// separate roll for each. When nothing matches, the result is an empty list rather than null.
    /// </summary>
    public List<BCounterDamage> GetCounterDamage(DamageType damageType)
    {
        List<BCounterDamage> damages = new List<BCounterDamage>();
        foreach (BUnitModelDamageTypeCounter item in damageTypeCounters)
        {
            if (item.conditionDamageTypes.Contains(damageType))
            {
                int amount = owner.random.Range(item.minDamage, item.maxDamage);
                var cs = new BCounterDamage();
                cs.damage = amount;
                cs.damageType = item.counterDamageType;
                damages.Add(cs);
            }
        }

        return damages;
    }

    public int GetCounterDamage()
    {
        // Adds bonusCounterDamage only to a positive roll. For example, a roll of 6 with a bonus
        // of 4 gives 10, while a roll of 0 gives 0 whatever the bonus.
        int ret = owner.random.Range((int)minDodgeCounterDamage, (int)maxDodgeCounterDamage);
        if (ret > 0)
        {
            return ret + bonusCounterDamage;
        }
        return 0;
    }

	/// <summary>
	/// Zeroes each entry's remaining attacks, so the following Pop call removes and undoes all of
	/// them and raises the false event. The summed percent that Pop returns is dropped here.
	/// </summary>
	public void RemoveAllPopIncreasedDamageForAttack()
	{
		for (int i=0;i<increaseDamageForAttacksList.Count;i++)
		{
			var item=increaseDamageForAttacksList[i];
			item.numberOfAttacks=0;
		}
		PopIncreasedDamageForAttack();
	}

	/// <summary>
	/// Each call spends one attack from every entry and sums their increaseDamagePercent, including
	/// entries that run out on this call. For example, entries (0.2, 1 left) and (0.1, 3 left)
	/// return 0.3; the first is removed and undone, and the second keeps 2. An empty list returns 0
	/// without raising the event.
	/// </summary>
	public float PopIncreasedDamageForAttack()
    {
        if (increaseDamageForAttacksList.Count == 0)
        {
            return 0;
        }
        float ret = 0;
        // origCount lets the false event fire only when this call emptied a list that had entries.
        int origCount = increaseDamageForAttacksList.Count;
        for (int i = 0; i < increaseDamageForAttacksList.Count; i++)
        {
            BIncreaseAttackDamageForTurnsCommand item = increaseDamageForAttacksList[i];
            item.numberOfAttacks--;
            ret += item.increaseDamagePercent;
            if (item.numberOfAttacks <= 0)
            {
                // Stepping i back after RemoveAt makes the loop visit the item that shifted into
                // slot i; without it, that item would be skipped and keep its count.
                increaseDamageForAttacksList.RemoveAt(i);
                item.Undo(owner);
                i--;
            }
        }
		if (OnRagePotionChanged!=null && increaseDamageForAttacksList.Count==0 && origCount>0)
		{
			OnRagePotionChanged(false);
		}
        return ret;
    }

    public void AddIncreaseDamageForAttacks(BIncreaseAttackDamageForTurnsCommand cmd)
    {
        // The true event fires only for the first entry into an empty list, and only if its
        // percent is positive. Additions to a non-empty list raise nothing.
        if (OnRagePotionChanged != null && increaseDamageForAttacksList.Count == 0 && cmd.increaseDamagePercent>0)
        {
            OnRagePotionChanged(true);
        }
        increaseDamageForAttacksList.Add(cmd);
    }

	/// <summary>
	/// Returns the created entry so the caller can later pass it to
	/// RemoveIncDamageIfTargetHpLessThan, which removes by reference.
	/// </summary>
	public BUnitModelStatsIncreaseDamageIfTargetHpLessThan AddIncDamageIfTargetHpLessThan(float targetHPLessThan, float increaseDamagePercent)
	{
		BUnitModelStatsIncreaseDamageIfTargetHpLessThan item=new BUnitModelStatsIncreaseDamageIfTargetHpLessThan();
		item.targetHPLessThan = targetHPLessThan;
		item.increaseDamagePercent = increaseDamagePercent;
		incDamageIfTargetHpLessThan.Add(item);
		return item;
	}

	public void RemoveIncDamageIfTargetHpLessThan(BUnitModelStatsIncreaseDamageIfTargetHpLessThan item)
	{
		incDamageIfTargetHpLessThan.Remove(item);
	}

    public float CalcDefenderDamage(BUnitModel attacker, float baseDamage)
    {
		// Applies defender-side modifiers to an incoming hit. For example, base 200 with
		// reduceNextAttackDamagePercent 0.25 becomes 150; an entry for this attacker at 0.1 then
		// raises it to 165. Several entries for the same attacker each apply to the running value:
		// two of 0.1 give 150 × 1.1 × 1.1 = 181.5. Only a positive reduction is applied.
		var defender=owner;
        // process modifiers
		if (defender.stats.reduceNextAttackDamagePercent > 0)
		{
			float removeDamageAmount = baseDamage * defender.stats.reduceNextAttackDamagePercent;
			attacker.CombatModel.DebugMessage("Reduced next attack damage " + defender.stats.reduceNextAttackDamagePercent.ToString("0.0%") +" "+baseDamage.ToString("N0")+"-"+removeDamageAmount.ToString("N0")+"="+(baseDamage - removeDamageAmount).ToString("N0"));
            baseDamage -= removeDamageAmount;
			// Zeroing the reduction here makes it one-shot, so the next hit sees no reduction
			// until it is set again.
			defender.stats.reduceNextAttackDamagePercent=0;
        }

		foreach (BIncreaseAttackDamageForTarget item in increaseAttackDamageForTargetList)
		{
			if (attacker==item.attacker)
			{
				var increaseDamage=baseDamage*item.increaseDamagePercent;
				attacker.CombatModel.DebugMessage("Increase damage " + item.increaseDamagePercent.ToString("0%")+ " => +" + increaseDamage.ToString());
				baseDamage += increaseDamage;
			}
		}

        return baseDamage;
    }
    
    public float CalcAttackerDamage(BSkillModel skill, float baseDamage, BUnitModel target, float effectStunDamageMultiplier, bool processBonusDamage = true)
    {
        // Runs the attacker-side chain in a fixed order, and each step works on the previous
        // result. Worked example, ignoring any change FixFloat makes: base 100 plus a skill
        // increaseDamage of 20 gives 120, and a skill damageMultiplier of 0.5 adds 60, giving 180.
        baseDamage = PvpSyncUtil.FixFloat(baseDamage);
        effectStunDamageMultiplier = PvpSyncUtil.FixFloat(effectStunDamageMultiplier);

        // process modifiers
        BUnitModel owner = this.owner;
        // The target's HP percent is read before any damage lands, and only the threshold bonuses
        // at the end use it.
        float targetsHpPercent = target.HPPercent;

        target.CombatModel.DebugMessage("CalcAttackerDamage(baseDamage:" + baseDamage.ToString("N2") + ", increaseDamage:" + skill.stats.increaseDamage.ToString("N2") + ", damageMultiplier:" + damageMultiplier.ToString("0.0%") + ", nextAtkDmg:" + owner.stats.nextAttackExtraDamageAmount.ToString("N2") + ")");

        baseDamage += skill.stats.increaseDamage;
        baseDamage = PvpSyncUtil.FixFloat(baseDamage);

        // Increase skill damage
        float damageMod = baseDamage * skill.stats.damageMultiplier;
        baseDamage += damageMod;
        baseDamage = PvpSyncUtil.FixFloat(baseDamage);

        // add bonus stun damage if target is stunned
        if (target.IsStunned())
        {
            // The stun bonus uses this unit's stunDamageMultiplier plus the effect's multiplier
            // minus one, so an effect value of 1 adds nothing of its own. In the example, 180 with
            // stunDamageMultiplier 0.2 and effect 1 adds 36, giving 216.
            float bonusStunDamage = (baseDamage * (stunDamageMultiplier + (effectStunDamageMultiplier - 1f)));

            bonusStunDamage = PvpSyncUtil.FixFloat(bonusStunDamage);
            
            // Logging of the stun bonus is skipped when the combat is flagged isFutureCombat.
            if (!target.CombatModel.isFutureCombat)
            {
                target.CombatModel.DebugMessage("Bonus stun damage: base:" + baseDamage.ToString("N2")+ " + bonus:" + bonusStunDamage.ToString("N2") + " (" + (stunDamageMultiplier + (effectStunDamageMultiplier - 1f)).ToString("0.0%") + ")");
            }

            baseDamage += bonusStunDamage;
            baseDamage = PvpSyncUtil.FixFloat(baseDamage);
        }

		// nextAttackExtraDamageAmount
        baseDamage += owner.stats.nextAttackExtraDamageAmount;
        baseDamage = PvpSyncUtil.FixFloat(baseDamage);

        // This call spends the flat next-attack amount (say 10, giving 226) and resets it. The
        // percent below is treated the same way, so a second call without new buffs adds neither.
        owner.stats.nextAttackExtraDamageAmount=0;
        // Only a positive percent applies, and it is then cleared; 0.1 turns 226 into 248.6.
        if (owner.stats.nextAttackExtraDamagePercent>0)
        {
            var tmp=baseDamage;
            baseDamage += baseDamage * owner.stats.nextAttackExtraDamagePercent;
            baseDamage = PvpSyncUtil.FixFloat(baseDamage);
            if (!skill.owner.CombatModel.isFutureCombat)
            {
                target.CombatModel.DebugMessage("nextAttackExtraDamagePercent: Orig baseDamage:" + tmp.ToString("N0") + " => " + baseDamage.ToString("N0") + " Inc " + owner.stats.nextAttackExtraDamagePercent.ToString("0%"));
            }
            owner.stats.nextAttackExtraDamagePercent = 0;
        }

        // damage bonus
        if (processBonusDamage)
        {
            // When processBonusDamage is false, damageBonus is left out; a bonus of 5 takes the
            // example to 253.6.
            baseDamage += owner.stats.damageBonus;
            baseDamage = PvpSyncUtil.FixFloat(baseDamage);
        }

        // damageMultiplier is applied as a bonus on top of the full damage
        float result = 1.0f + owner.stats.damageMultiplier;
        result = Mathf.Clamp(result, 0.1f, 10f); // clamp the multiplier between 10% and 1000%
        // A damageMultiplier of 0.5 scales the example by 1.5, giving 380.4. A multiplier of -0.95
        // would give a factor of 0.05, which is raised to the 0.1 floor.
        baseDamage *= result;
        baseDamage = PvpSyncUtil.FixFloat(baseDamage);

		// Increased Damage based on Target's HP
		float prevDamage=baseDamage;

		// Each threshold that the target's HP percent is strictly below multiplies the damage, and
		// matches compound: 0.2 and 0.3 give a factor of 1.56. With one 0.2 match, the example
		// ends at 456.48.
		foreach (BUnitModelStatsIncreaseDamageIfTargetHpLessThan item in incDamageIfTargetHpLessThan)
		{
			if (targetsHpPercent < item.targetHPLessThan)
			{
				target.CombatModel.DebugMessage("####### target hp " + targetsHpPercent + " < " + item.targetHPLessThan + " + " + item.increaseDamagePercent.ToString("0%") + " damage");
				prevDamage *= 1.0f + item.increaseDamagePercent;
				prevDamage = PvpSyncUtil.FixFloat(prevDamage);
			}
		}
		baseDamage = prevDamage;

        return baseDamage;
    }

    /// <summary>
    /// armor is a view onto resistance.physical; Init writes the asset's armor through it.
    /// </summary>
    public float armor
    {
        get { return resistance.physical; }
        set { resistance.physical = value; }
    }

	/// <summary>
	/// Each Add method below builds an entry from its arguments, appends it and returns it. The
	/// matching Remove deletes that same instance, so callers must keep the returned object to undo
	/// the effect.
	/// </summary>
	public BUnitModelStatsReflect AddReflectMeleeAttack(bool isPercent, DamageType damageType, float amount)
	{
		BUnitModelStatsReflect item = new BUnitModelStatsReflect();
		item.isPercent = isPercent;
		item.damageType = damageType;
		item.amount = amount;
		reflectMeleeAttacks.Add(item);
		return item;
	}

	public void RemoveReflectMeleeAttack(BUnitModelStatsReflect reflect)
	{
		reflectMeleeAttacks.Remove(reflect);
	}

	public BUnitModelStatsReflect AddReflectAttack(bool isPercent, DamageType damageType, float amount)
	{
		BUnitModelStatsReflect item=new BUnitModelStatsReflect();
		item.isPercent=isPercent;
		item.damageType=damageType;
		item.amount=amount;
		reflectAttacks.Add(item);
		return item;
	}
	
	public void RemoveReflectAttack(BUnitModelStatsReflect reflect)
	{
		reflectAttacks.Remove(reflect);
	}


	public BUnitModelStatsBonusDamage AddBonusDamage(bool isPercent, DamageType damageType, float amount)
	{
		BUnitModelStatsBonusDamage item=new BUnitModelStatsBonusDamage();
		item.isPercent=isPercent;
		item.damageType=damageType;
		item.amount=amount;
		bonusDamageList.Add(item);
		return item;
	}
	
	public void RemoveBonusDamage(BUnitModelStatsBonusDamage bonusDamage)
	{
		bonusDamageList.Remove(bonusDamage);
	}

	public float CalcBonusDamage(float baseDamage, DamageType damageType)
	{
		// Each bonusDamageForAttackType entry that matches damageType adds its CalcAmount of the
		// running total, so later entries see the earlier additions. With no match, baseDamage is
		// returned unchanged.
		foreach (var item in bonusDamageForAttackType)
		{
			if (item.damageType==damageType)
			{
				baseDamage += item.CalcAmount(baseDamage);
			}
		}
		return baseDamage;
	}

	public BUnitModelStatsBonusDamage AddbBonusDamageForAttackType(bool isPercent, DamageType damageType, float amount)
	{
		BUnitModelStatsBonusDamage item=new BUnitModelStatsBonusDamage();
		item.isPercent=isPercent;
		item.damageType=damageType;
		item.amount=amount;
		bonusDamageForAttackType.Add(item);
		return item;
	}
	
	public void RemoveBonusDamageForAttackType(BUnitModelStatsBonusDamage bonusDamage)
	{
		bonusDamageForAttackType.Remove(bonusDamage);
	}

	/// <summary>
	/// CalcDefenderDamage matches these entries against the attacker by reference.
	/// </summary>
	public BIncreaseAttackDamageForTarget AddIncreaseAttackDamageForTarget(BUnitModel attacker, float increaseDamagePercent)
	{
		BIncreaseAttackDamageForTarget item=new BIncreaseAttackDamageForTarget();
		item.attacker = attacker;
		item.increaseDamagePercent = increaseDamagePercent;
		increaseAttackDamageForTargetList.Add(item);
		return item;
	}

	public void RemoveIncreaseAttackDamageForTarget(BIncreaseAttackDamageForTarget item)
	{
		increaseAttackDamageForTargetList.Remove(item);
	}

	public BUnitModelStats Clone(BUnitModel cloneOwner, BCombatModel cloneCombat)
	{
		// Builds a copy for another combat model. Float stats go through their properties again,
		// list entries are cloned one by one so the copy can change without touching this
		// instance, and unit references are mapped with GetConvertUnit. OnRagePotionChanged
		// handlers are not carried over. Damage counters are re-added through
		// AddDamageTypeCounter, so they share their condition lists with the source.
		BUnitModelStats ret = new BUnitModelStats();
		ret.minDodgeCounterDamage = minDodgeCounterDamage;
		ret.maxDodgeCounterDamage = maxDodgeCounterDamage;
		ret.bonusCounterDamage = bonusCounterDamage;

		ret.increaseMirrorImageHPPercent = increaseMirrorImageHPPercent;
        ret.soulPowerAccumulationMultiplier = soulPowerAccumulationMultiplier;
        
        // level is private, so only Init and Clone set it.
        ret.level = level;
		ret.owner = cloneOwner;

		ret.incDamageIfTargetHpLessThan=new List<BUnitModelStatsIncreaseDamageIfTargetHpLessThan>();
		foreach (var item in incDamageIfTargetHpLessThan)
		{
			ret.incDamageIfTargetHpLessThan.Add(item.Clone());
		}

		ret.coverDamagePercent = coverDamagePercent;
		ret.reduceDamageReceivedPercent = reduceDamageReceivedPercent;
		ret.coverDamageCount = coverDamageCount;

		ret.reduceInitiative = reduceInitiative;
		ret.initiative = initiative;
		ret.maxHP = maxHP;
		ret.untargetableCount = untargetableCount;
		ret.attack = attack;
		ret.defense = defense;
		ret.resistance = resistance.Clone();
		ret.penetration = penetration.Clone();
		ret.critChance = critChance;
        ret.initialSoulEnergy = initialSoulEnergy;
		ret.wallBlocked = wallBlocked;
		ret.dodgeChance = dodgeChance;
		ret.damageMultiplier = damageMultiplier;
		ret.damageBonus = damageBonus;
		ret.nextAttackExtraDamageAmount = nextAttackExtraDamageAmount;
		ret.nextAttackExtraDamagePercent = nextAttackExtraDamagePercent;
		ret.critDamageMultiplier = critDamageMultiplier;
		ret.reduceNextAttackDamagePercent = reduceNextAttackDamagePercent;
		ret.nextTurnIncreasesDodgeChance = nextTurnIncreasesDodgeChance;
		ret.agroCount = agroCount;
		ret.immuneToCritsCount = immuneToCritsCount;
		ret.immuneToDamageCount = immuneToDamageCount;
		ret.immuneToStunnedCount = immuneToStunnedCount;
		ret.disableHealTargetCount = disableHealTargetCount;
		ret.trueDamageChance = trueDamageChance;
		ret.extraHealHP = extraHealHP;
		ret.extraHealPercent = extraHealPercent;
		ret.stunDamageMultiplier = stunDamageMultiplier;
		ret.defyDeathChance = defyDeathChance;
		ret.nextAttackReflectDamagePercent = nextAttackReflectDamagePercent;
		ret.guardTarget = cloneCombat.GetConvertUnit(guardTarget);
		ret.guardTargetCount = guardTargetCount;
		ret.guardWhenNextAllyAttacked = guardWhenNextAllyAttacked;
		ret.minFireOfRebirthDamage = minFireOfRebirthDamage;
		ret.maxFireOfRebirthDamage = maxFireOfRebirthDamage;
		// fireOfRebirthSkill is assigned as is, with no clone or unit mapping.
		ret.fireOfRebirthSkill = fireOfRebirthSkill;
		
		ret.increaseDamageForAttacksList = new List<BIncreaseAttackDamageForTurnsCommand>();
		foreach (var item in increaseDamageForAttacksList)
		{
			// Each command is cloned against cloneCombat and cast back to its concrete type.
			ret.increaseDamageForAttacksList.Add((BIncreaseAttackDamageForTurnsCommand)item.Clone(cloneCombat));
		}
		
		ret.reflectMeleeAttacks = new List<BUnitModelStatsReflect>();
		foreach (var item in reflectMeleeAttacks)
		{
			ret.reflectMeleeAttacks.Add(item.Clone());
		}
		ret.reflectAttacks = new List<BUnitModelStatsReflect>();
		foreach (var item in reflectAttacks)    
		{
			ret.reflectAttacks.Add(item.Clone());
		}
		ret.bonusDamageList = new List<BUnitModelStatsBonusDamage>();
		foreach (var item in bonusDamageList)
		{
			ret.bonusDamageList.Add(item.Clone());
		}
		ret.bonusDamageForAttackType = new List<BUnitModelStatsBonusDamage>();
		foreach (var item in bonusDamageForAttackType)    
		{
			ret.bonusDamageForAttackType.Add(item.Clone());
		}
		ret.increaseAttackDamageForTargetList = new List<BIncreaseAttackDamageForTarget>();
		foreach (var item in increaseAttackDamageForTargetList)
		{
			ret.increaseAttackDamageForTargetList.Add(item.Clone(cloneCombat));
		}
		foreach (var item in damageTypeCounters)
		{
			ret.AddDamageTypeCounter(item.conditionDamageTypes, item.minDamage, item.maxDamage, item.counterDamageType);
		}
		ret.receiveMoreDamagePercent = receiveMoreDamagePercent;
		ret.reduceTargetsDefenceOnAttackPercent = reduceTargetsDefenceOnAttackPercent;
		ret.zeroDefenseCount = zeroDefenseCount;
		ret.autoReviveOnKilled = autoReviveOnKilled;
        ret.autoReviveOnKilledHP = autoReviveOnKilledHP;
		ret.unitAsset = unitAsset;

		return ret;
	}

    public void Init(BUnitModel owner, TeamMemberDef teamMember)
    {
        // Owner is stored first because later steps and every damage method read it. The
        // soul-stone and gear bonuses are added after the asset values, so they stack on top of
        // them.
        this.owner = owner;

        unitAsset = owner.unitAsset;
        level = owner.level;
        maxHP=unitAsset.GetMaxHP(level);
        attack = unitAsset.GetAttack(level);
        defense = unitAsset.GetDefense(level);
        armor = unitAsset.resist.armor;
        // Initiative is the asset value plus a roll between 0.1 and 1, so two units with equal
        // asset initiative can end up with different values.
        initiative = owner.unitAsset.initiative + owner.random.Range(0.1f, 1f);

        resistance.AddRes(DamageType.Fire, unitAsset.resist.fire);
        resistance.AddRes(DamageType.Cold, unitAsset.resist.ice);
        resistance.AddRes(DamageType.Poison, unitAsset.resist.poison);
        resistance.AddRes(DamageType.Light, unitAsset.resist.light);
        resistance.AddRes(DamageType.Shadow, unitAsset.resist.shadow);
        resistance.AddRes(DamageType.Lightning, unitAsset.resist.lightning);
        resistance.AddRes(DamageType.Stun, unitAsset.resist.stun);

        // Penetration starts at zero for each of the seven types that get a resistance above.
        penetration.AddRes(DamageType.Fire, 0);
        penetration.AddRes(DamageType.Cold, 0);
        penetration.AddRes(DamageType.Poison, 0);
        penetration.AddRes(DamageType.Light, 0);
        penetration.AddRes(DamageType.Shadow, 0);
        penetration.AddRes(DamageType.Lightning, 0);
        penetration.AddRes(DamageType.Stun, 0);

        untargetableCount = 0;

        dodgeChance = unitAsset.dodgeChance;
        critChance = GameConstantsDef.Instance.baseCritChance;

        // soul skill bonus stats
        int soulSkillLevel = 0;
        // The level of the first Soul-type skill in the member's list is used; without one, the
        // soul-stone formulas get level 0.
        foreach (var item in teamMember.skills)
        {
            if (item.SkillAsset.skillType == SkillType.Soul)
            {
                soulSkillLevel = item.level;
                break;
            }
        }
        
        maxHP += DataAsset.Instance.def.formulas.soulStone.GetAccumulatedSoulBonusHP(soulSkillLevel);
        attack += DataAsset.Instance.def.formulas.soulStone.GetAccumulatedSoulBonusAttack(soulSkillLevel);
        defense += DataAsset.Instance.def.formulas.soulStone.GetAccumulatedSoulBonusDefence(soulSkillLevel);

        // gear stat bonuses
        BUnitModelGearStatsBuff.AddGearBonus(this, teamMember);

        BSoulSkillChargeModel soulChargeModel = owner.team.soulSkillCharge;
        // initialSoulEnergy is added to the team's shared soul charge after the gear step, so any
        // value set up to that point counts, and each unit's Init adds its own share.
        soulChargeModel._soulSkillAmount += this.initialSoulEnergy;
    }

    public int CapDefyDeathDamage(int totalDamage)
    {
        // The result depends only on the owner's current hp, not on totalDamage. For example, hp
        // 50 gives 49, so the hit leaves 1 HP, while hp 1 or less gives 0.
        if (owner.hp > 1)
        {
            totalDamage = owner.hp - 1;
        }
        else
        {
            totalDamage = 0;
        }

        return totalDamage;
    }
}
