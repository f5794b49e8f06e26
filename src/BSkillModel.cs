/*
 * Holds the cooldown and stat state of unit skills, and the soul bar that charges a team's soul
 * skill. BSkillModel takes its initial cooldown and recovery from the skill asset in Init, raises
 * time in Update, and is ready once time reaches duration. StartCooldown resets time for active
 * skills and counts activations, so later cooldowns use recovery instead of the initial cooldown.
 * BSoulSkillChargeModel gathers points from combat events, capped at soulSkillMax, and
 * BSoulSkillModel adds a turn counter and a target check on top of a regular skill. Floats
 * assigned through properties pass through PvpSyncUtil.FixFloat, and each model has a clone method
 * that copies its state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stat modifiers for a skill. Each setter passes the value through PvpSyncUtil.FixFloat; writing
/// the public underscore fields directly skips that step.
/// </summary>
public class BSkillModelStats
{
    public float _increaseDefenseEffect;
    public float _increaseAttackEffect;
    public float _increaseDamage;
    public float _damageMultiplier;
    public float _increaseDuration;
    public float _increaseDodgeChance;
    public float _reduceDefenseEffectPercent;
    public float _increaseBonusHealthPercent;
    public float _reduceAttackPercent;
    public float _receiveMoreDamagePercent;

    public float increaseDefenseEffect { get { return _increaseDefenseEffect; } set { _increaseDefenseEffect = PvpSyncUtil.FixFloat(value); } }
    public float increaseAttackEffect { get { return _increaseAttackEffect; } set { _increaseAttackEffect = PvpSyncUtil.FixFloat(value); } }
    public float increaseDamage { get { return _increaseDamage; } set { _increaseDamage = PvpSyncUtil.FixFloat(value); } }
    public float damageMultiplier { get { return _damageMultiplier; } set { _damageMultiplier = PvpSyncUtil.FixFloat(value); } }
    public float increaseDuration { get { return _increaseDuration; } set { _increaseDuration = PvpSyncUtil.FixFloat(value); } }
    public float increaseDodgeChance { get { return _increaseDodgeChance; } set { _increaseDodgeChance = PvpSyncUtil.FixFloat(value); } }
    public float increaseBonusHealthPercent { get { return _increaseBonusHealthPercent; } set { _increaseBonusHealthPercent = PvpSyncUtil.FixFloat(value); } }
    public float reduceAttackPercent { get { return _reduceAttackPercent; } set { _reduceAttackPercent = PvpSyncUtil.FixFloat(value); } }
    public float receiveMoreDamagePercent { get { return _receiveMoreDamagePercent; } set { _receiveMoreDamagePercent = PvpSyncUtil.FixFloat(value); } }
    public float reduceDefenseEffectPercent { get { return _reduceDefenseEffectPercent; } set { _reduceDefenseEffectPercent = PvpSyncUtil.FixFloat(value); } }

    /// <summary>
    /// Copies through the setters, so every value is passed through FixFloat again.
    /// </summary>
    public BSkillModelStats Clone()
    {
        BSkillModelStats skillModelStats = new BSkillModelStats();
        skillModelStats.increaseDefenseEffect = this.increaseDefenseEffect;
        skillModelStats.increaseAttackEffect = this.increaseAttackEffect;
        skillModelStats.increaseDamage = this.increaseDamage;
        skillModelStats.damageMultiplier = this.damageMultiplier;
        skillModelStats.increaseDuration = this.increaseDuration;
        skillModelStats.increaseDodgeChance = this.increaseDodgeChance;
        skillModelStats.increaseBonusHealthPercent = this.increaseBonusHealthPercent;
        skillModelStats.reduceAttackPercent = this.reduceAttackPercent;
        skillModelStats.receiveMoreDamagePercent = this.receiveMoreDamagePercent;
        skillModelStats.reduceDefenseEffectPercent = this.reduceDefenseEffectPercent;
        return skillModelStats;
    }
}

public class BSkillModel
{
    // Serialized part of state

    public byte skillIndex;
    [NonSerialized]
    public BUnitModel owner;
    [NonSerialized]
    public SkillAsset skillAsset;
    public int skillLevel;
    /// <summary>
    /// Zero until the first StartCooldown. While it is zero, duration uses the initial cooldown;
    /// after that it uses recovery.
    /// </summary>
    public int activateIndex = 0;
    public float _time;
    public float _initialCooldownDuration;
    public float _recoveryDuration;
    public BSkillModelStats stats = new BSkillModelStats();
    private float _initialCooldownDurationBonus;
    private float _recoveryDurationBonus;
    /// <summary>
    /// Floor for the effective initial cooldown, applied both when a bonus is added and when the
    /// value is read.
    /// </summary>
    private const float minInitialCooldownDuration = 0.01f;

    /// <summary>
    /// Set in Init to twice the base recovery; it caps duration only for boss units after their
    /// first activation.
    /// </summary>
    private float maxCooldownDuration;
    public float _cooldownSpeed = 1f;
    /// <summary>
    /// Floor for the effective recovery. It starts at 1, but Init replaces it with 40% of the base
    /// recovery: recovery 5 gives a floor of 2 and a cap of 10.
    /// </summary>
    private float minCooldownDuration = 1f;

    public DRandom random { get { return owner.random; } }
    public float time { get { return _time; } set { _time = PvpSyncUtil.FixFloat(value); } }
    public float cooldownSpeed { get { return _cooldownSpeed; } set { _cooldownSpeed = PvpSyncUtil.FixFloat(value); } }
    public float initialCooldownDurationBonus { get { return _initialCooldownDurationBonus; } }
    public float recoveryDurationBonus { get { return _recoveryDurationBonus; } }

    /// <summary>
    /// Shrinks the bonus so the effective initial cooldown stays at or above the floor, and returns
    /// the amount actually applied. With an effective value of 2 and an amount of -3, only 0.01 - 2
    /// = -1.99 is added.
    /// </summary>
    public float AddInitialCooldownDurationBonus(float amount)
    {
        float val = this.initialCooldownDuration + amount;
        if (val < minInitialCooldownDuration)
        {
            amount = minInitialCooldownDuration - this.initialCooldownDuration;
        }
        _initialCooldownDurationBonus += amount;
        return amount;
    }

    /// <summary>
    /// Same clamp against minCooldownDuration. With base recovery 5 (floor 2) and no prior bonus,
    /// an amount of -4 adds only -3.
    /// </summary>
    public float AddRecoveryDurationBonus(float amount)
    {
        float val = this.recoveryDuration + amount;
        if (val < minCooldownDuration)
        {
            amount = minCooldownDuration - this.recoveryDuration;
        }
        _recoveryDurationBonus += amount;
        return amount;
    }

    public float initialCooldownDuration
    {
        get
        {
            // Clamps again on read, covering a base value that is already below the floor.
            if (_initialCooldownDuration + initialCooldownDurationBonus < minInitialCooldownDuration)
            {
                return minInitialCooldownDuration;
            }
            return _initialCooldownDuration + initialCooldownDurationBonus;
        }
    }

    public float recoveryDuration
    {
        get
        {
            if (_recoveryDuration + recoveryDurationBonus < minCooldownDuration)
            {
                return minCooldownDuration;
            }
            return _recoveryDuration + recoveryDurationBonus;
        }
    }

    /// <summary>
    /// The roll gets the owner's random source, owner level and skill level along with the setting
    /// type.
    /// </summary>
    public float CalcFieldValue(SkillSettingType settingType)
    {
        return skillAsset.settings.Roll(owner.random, settingType, owner.level, skillLevel);
    }

    /// <summary>
    /// Returns defaultValue without rolling when the effect maps this param to None.
    /// </summary>
    public float CalcFieldParamValue(EffectModelDef effect, EffectModelParamType paramType, float defaultValue = 0f)
    {
        SkillSettingType param = effect.GetParam(paramType);
        if (param == SkillSettingType.None)
        {
            return defaultValue;
        }
        return CalcFieldValue(param);
    }

    public bool HasFieldParamValue(EffectModelDef effect, EffectModelParamType paramType)
    {
        SkillSettingType param = effect.GetParam(paramType);
        return param != SkillSettingType.None;
    }

    /// <summary>
    /// Asks the effect whether the param exists at all. HasFieldParamValue instead checks that the
    /// param maps to a setting other than None.
    /// </summary>
    public bool HasFieldParamField(EffectModelDef effect, EffectModelParamType paramType)
    {
        return effect.HasParam(paramType);
    }

    public bool IsPercent(SkillSettingType settingType)
    {
        return skillAsset.settings.GetIsPercent(settingType);
    }

    public SkillCode SkillCode { get { return skillAsset.skillCode; } }

    public float GetChargePercent()
    {
        // Fraction of the current cooldown already charged, clamped to 0 to 1.
        return Mathf.Clamp(time / GetDuration(), 0f, 1f);
    }

    public bool IsReady()
    {
        return time >= duration;
    }

    public virtual void Init(BUnitModel unitModel, SkillAsset skillAsset, int skillLevel)
    {
        owner = unitModel;
        this.skillAsset = skillAsset;
        this.skillLevel = skillLevel;
        this._initialCooldownDuration = PvpSyncUtil.FixFloat(skillAsset.initialCooldown.GetValue(owner.level, skillLevel));
        this._recoveryDuration = PvpSyncUtil.FixFloat(skillAsset.recovery.GetValue(owner.level, skillLevel));

        minCooldownDuration = this._recoveryDuration * 0.4f;
        maxCooldownDuration = this._recoveryDuration * 2;
    }

    /// <summary>
    /// Before the first activation in stage index 0 or 1, or in multiplayer, the unit's initiative
    /// is added and reduceInitiative subtracted: initiative 2, initial cooldown 3 and reduction 1
    /// give 4. Later stages use the initial cooldown alone. After an activation it is the recovery
    /// duration, capped at maxCooldownDuration for bosses.
    /// </summary>
    public float duration
    {
        get
        {
            float d = 0;
            if (activateIndex <= 0)
            {
                if (owner.CombatModel.stageIndex <= 1 || owner.CombatModel.isMultiplayer)
                {
                    d = owner.stats.initiative + initialCooldownDuration - owner.stats.reduceInitiative;
                }
                else
                {
                    d = initialCooldownDuration;
                }
            }
            else
            {
                d = recoveryDuration;
                if (owner.unitAsset.isBoss && d > maxCooldownDuration)
                {
                    return maxCooldownDuration;
                }
            }
            return d;
        }
    }

    public void EndCooldown()
    {
        // Four times the duration keeps IsReady true even if duration later rises, up to fourfold.
        time = duration * 4;
    }

    /// <summary>
    /// Skill types other than Active return unchanged. The turn hook runs before time is reset, and
    /// incrementing activateIndex switches duration to recovery.
    /// </summary>
    public void StartCooldown()
    {
        if (skillAsset.skillType != SkillType.Active)
        {
            return;
        }

        owner.turn.PreStartSkillCooldown();
        time = 0f;
        activateIndex++;
    }

    public float GetDuration()
    {
        return duration;
    }

    public void Update(float deltaTime)
    {
        // cooldownSpeed scales charging: at 2 the skill charges twice as fast as at 1.
        time += deltaTime * cooldownSpeed;
    }

    public void ApplyPassiveSkillEffects()
    {
        foreach (var applyTo in skillAsset.applyTo)
        {
            ApplySkillEffect(applyTo);
        }
    }

    public void ApplySkillEffect(SkillApplyToGroup group)
    {
        foreach (var effect in group.effects)
        {
            if (effect.conditionParams.Count > 0)
            {
                break;
            }
        }
    }

    /// <summary>
    /// stats is deep-copied while skillAsset is shared. The new owner gives the clone that unit's
    /// random source, level and stats. time and cooldownSpeed go through their setters.
    /// </summary>
    public void CloneInto(BSkillModel c, BUnitModel cloneOwner)
    {
        c.skillIndex = skillIndex;
        c.owner = cloneOwner;
        c.stats = stats.Clone();
        c.skillLevel = skillLevel;
        c.activateIndex = activateIndex;
        c.time = time;
        c.cooldownSpeed = cooldownSpeed;
        c._initialCooldownDuration = _initialCooldownDuration;
        c._recoveryDuration = _recoveryDuration;
        c.minCooldownDuration = minCooldownDuration;
        c._initialCooldownDurationBonus = _initialCooldownDurationBonus;
        c._recoveryDurationBonus = _recoveryDurationBonus;
        c.maxCooldownDuration = maxCooldownDuration;
        c.skillAsset = skillAsset;
    }

    public BSkillModel CloneSkillModel(BUnitModel cloneOwner)
    {
        BSkillModel clone = new BSkillModel();
        CloneInto(clone, cloneOwner);
        return clone;
    }
}

[Serializable]
public class BSoulSkillChargeModel
{
    /// <summary>
    /// Current soul points; UsedSoulSkill clamps them at 0 and AddSoulSkillPoints at soulSkillMax.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat _soulSkillAmount;
    public float soulSkillMax = 300;
    /// <summary>
    /// Set by Init. While it is below 3, gains that are not passive are doubled.
    /// </summary>
    int stageCount;


    [HideInInspector]
    float pointsPerDamagedHP;
    [HideInInspector]
    public float pointsPerAttackHP;

    [HideInInspector]
    public SoulBarPointsDef soulBarPoints;

    public void UsedSoulSkill(int soulSkillCost)
    {
        _soulSkillAmount = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)((float)_soulSkillAmount - soulSkillCost);
        if (_soulSkillAmount < 0)
        {
            _soulSkillAmount = 0;
        }
    }

    /// <summary>
    /// With stageCount 2, an amount of 10 adds 20; a passive gain, or stageCount 3 or more, adds
    /// 10. The total is then capped at soulSkillMax.
    /// </summary>
    public void AddSoulSkillPoints(float amount, bool isPassive = false)
    {
        if (isPassive == false && stageCount < 3)
        {
            amount *= 2f;
        }
        _soulSkillAmount = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)((float)_soulSkillAmount + amount);
        if (_soulSkillAmount > soulSkillMax)
        {
            _soulSkillAmount = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)soulSkillMax;
        }
    }

    /// <summary>
    /// Truncates to int before clearing, so 12.7 points returns 12.
    /// </summary>
    public int ZeroSoulPoints()
    {
        int oldValue = (int)_soulSkillAmount;
        _soulSkillAmount = 0;
        return oldValue;
    }

    public void Max()
    {
        _soulSkillAmount = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)soulSkillMax;
    }

    public void Reset()
    {
        _soulSkillAmount = 0;
    }

    /// <summary>
    /// 150 of 300 gives 0.5; the result is clamped to 0 to 1.
    /// </summary>
    public float Percent
    {
        get
        {
            float percentage = (float)_soulSkillAmount / soulSkillMax;
            return Mathf.Clamp01(percentage);
        }
    }

    /// <summary>
    /// Must run before the event methods, which read soulBarPoints and the per-HP rates set here.
    /// </summary>
    public void Init(int stageCount)
    {
        soulBarPoints = DataAsset.Instance.def.formulas.soulBarPoints;
        this.stageCount = stageCount;
        pointsPerAttackHP = soulBarPoints.attackPoints * (float)soulBarPoints.attackHealthRemovedPercent;
        pointsPerDamagedHP = soulBarPoints.damagedPoints * (float)soulBarPoints.damagedHealthRemovedPercent;
    }

    /// <summary>
    /// The unit's multiplier adds on top of 1: a multiplier of 0.5 turns 10 points into 15.
    /// </summary>
    private float CalcSoulPower(BUnitModel unit, float value)
    {
        return value * (1.0f + unit.stats.soulPowerAccumulationMultiplier);
    }

    public void TeamMemberKilled(BUnitModel playerUnit)
    {
        AddSoulSkillPoints(CalcSoulPower(playerUnit, soulBarPoints.heroDiesPoints));

    }

    public void TargetKilled(BUnitModel killedByPlayerUnit)
    {
        // With no killer unit, the base points are added with no multiplier.
        if (killedByPlayerUnit == null)
        {
            AddSoulSkillPoints(soulBarPoints.enemyDiesPoints);
        }
        else
        {
            AddSoulSkillPoints(CalcSoulPower(killedByPlayerUnit, soulBarPoints.enemyDiesPoints));
        }
    }

    public void UsedSkill(BSkillModel skill)
    {
        BUnitModel unit = skill.owner;
        // Longer skills earn more: usedSkillPoints times the skill's current duration.
        float power = soulBarPoints.usedSkillPoints * skill.duration;
        AddSoulSkillPoints(CalcSoulPower(unit, power));
    }

    public void AttackTarget(BSkillModel skill, BUnitModel playerUnit, float hp)
    {

        //If it is a soulskill just decrease what the soulskill gets back
        float power = CalcSoulPower(playerUnit, hp * pointsPerAttackHP);
        // A soul skill's own attack earns a quarter of the normal points.
        if (skill.skillAsset.skillType == SkillType.Soul)
        {
            power *= 0.25f;
        }

        AddSoulSkillPoints(power);
    }

    public void Attacked(BUnitModel playerUnit, float hp)
    {
        AddSoulSkillPoints(CalcSoulPower(playerUnit, hp * pointsPerDamagedHP));
    }

    public void GameTimeUpdate(float timeDelta)
    {
        // Goes through AddSoulSkillPoints as a non-passive gain, so it is also doubled in the
        // first stages.
        AddSoulSkillPoints(timeDelta * soulBarPoints.pointsPerSecond);
    }

    public BSoulSkillChargeModel Clone()
    {
        BSoulSkillChargeModel sskm = new BSoulSkillChargeModel();
        sskm._soulSkillAmount = _soulSkillAmount;
        sskm.soulSkillMax = soulSkillMax;
        sskm.stageCount = stageCount;
        sskm.pointsPerDamagedHP = pointsPerDamagedHP;
        sskm.pointsPerAttackHP = pointsPerAttackHP;
        // The soulBarPoints reference is shared with the original, not copied.
        sskm.soulBarPoints = soulBarPoints;
        return sskm;
    }
}

public class BSoulSkillModel : BSkillModel
{
    /// <summary>
    /// turnIndex counts turns since the last reset; the counter is full when it reaches turnCount.
    /// </summary>
    public int turnCount = 10;
    public int turnIndex = 10;
    public bool hasTargets = true;

    public float GetGetSoulSkillCooldownCounterPercent()
    {
        // turnIndex 3 of turnCount 10 gives 0.3, clamped to 0 to 1.
        return Mathf.Clamp01((float)turnIndex / (float)turnCount);
    }

    public int GetSoulSkillCooldownCounterCountdown()
    {
        // Not clamped, so it goes negative once turnIndex passes turnCount.
        return turnCount - turnIndex;
    }

    public void ResetTurnCooldown()
    {
        turnIndex = 0;
    }

    public bool HasEnoughSoulPoints()
    {
        // Compares the unit's soul skill cost with the charge its team holds.
        return owner.unitAsset.soulSkillCost <= owner.team.soulSkillCharge._soulSkillAmount;
    }

    /// <summary>
    /// Advances the counter. When the unit asset asks for target checks, each apply-to group first
    /// requests targets with the true flag and retries with false if none came back. hasTargets is
    /// cleared if any group that is not optional still has none. A new list per group keeps the
    /// counts apart.
    /// </summary>
    public void OnTurn()
    {
        turnIndex++;
        if (owner.unitAsset.soulSkillCheckTargeting)
        {
            hasTargets = true;
            foreach (SkillApplyToGroup group in skillAsset.applyTo)
            {
                List<BUnitModel> targets = new List<BUnitModel>();
                BTargetingModel.GetTargets(owner.CombatModel.random, owner, this, targets, group, true);
                if (targets.Count == 0)
                {
                    BTargetingModel.GetTargets(owner.CombatModel.random, owner, this, targets, group, false);
                }

                if (group.optional == false)
                {
                    if (targets.Count == 0)
                    {
                        hasTargets = false;
                    }
                }
            }
        }
        else
        {
            hasTargets = true;
        }
    }

    /// <summary>
    /// turnIndex starts at turnCount, so the counter is full at the start. With target checks on,
    /// hasTargets stays false until OnTurn recomputes it.
    /// </summary>
    public override void Init(BUnitModel unitModel, SkillAsset skillAsset, int skillLevel)
    {
        base.Init(unitModel, skillAsset, skillLevel);
        if (owner.unitAsset.soulSkillCheckTargeting)
        {
            hasTargets = false;
        }

        turnCount = unitModel.unitAsset.soulSkillCooldown;
        turnIndex = turnCount;
    }

    /// <summary>
    /// CloneInto copies the base state; the turn counter and target flag are copied here.
    /// </summary>
    public BSoulSkillModel CloneSoulSkill(BUnitModel cloneOwner)
    {
        BSoulSkillModel clone = new BSoulSkillModel();
        CloneInto(clone, cloneOwner);
        clone.turnCount = turnCount;
        clone.turnIndex = turnIndex;
        clone.hasTargets = hasTargets;
        return clone;
    }

}
