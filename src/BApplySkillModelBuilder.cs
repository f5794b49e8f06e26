/*
 * Converts a skill into a BApplySkillModel: a list of apply-to groups, each holding per-unit lists
 * of commands that later carry out the skill. The builder keeps three pieces of state, the model
 * being built, the open group and the open unit entry. Calls must follow the order Start, then
 * StartTarget, the Add calls, EndTarget, then NextApplyTo and finally Build. BuildFromSkillModel
 * drives that sequence: it resolves targets per group and runs ProcessEffects per target, which
 * turns each effect into commands through AddEffectAction. Damage goes through AddDamage, which
 * rolls dodge, crit and true damage and then works out bonus, reflect, vampire and counter
 * amounts. Every roll draws from the combat model's shared random source, so adding or reordering
 * draws changes every later result.
 */
using UnityEngine;
using System.Collections.Generic;

// Build BApplySkillModel using EffectInfo from SkillInfo and other supporting data
public class BApplySkillModelBuilder
{
    /// <summary>
    /// Model under construction; Start creates it and Build hands it out and clears it to null, so
    /// it exists only between those two calls.
    /// </summary>
    private BApplySkillModel turn;
    /// <summary>
    /// Open group for the current instance. Only NextApplyTo appends it to turn.applyToSet, and
    /// Build drops a group that was never committed.
    /// </summary>
    private BSkillApplyToModel skillApplyTo;
    /// <summary>
    /// Open per-unit entry. Every Add helper and every effect case writes into it, so it must be
    /// set by StartTarget first or those calls hit a null reference.
    /// </summary>
    private BSkillApplyToUnitModel applyToUnit;

    public BSkillApplyToModel singleTurnCommands = new BSkillApplyToModel();

    public BApplySkillModelBuilder ()
    {
    }

    /// <summary>
    /// Resets the model and the open group for a new skill activation and returns the builder so
    /// calls can be chained. It leaves applyToUnit as it was, so StartTarget must still come before
    /// any Add call.
    /// </summary>
    public BApplySkillModelBuilder Start (BUnitModel skillOwner, SkillCode skillCode, int applySkillIndex)
    {
        turn = new BApplySkillModel ();
        turn.Init (skillOwner, skillCode, applySkillIndex);
        skillApplyTo = new BSkillApplyToModel ();
        return this;
    }

    /// <summary>
    /// Opens a fresh action list for one target. The entry stays detached until EndTarget, so
    /// actions added in between are lost if EndTarget is never called.
    /// </summary>
    public BApplySkillModelBuilder StartTarget (BUnitModel target)
    {
        applyToUnit = new BSkillApplyToUnitModel ();
        applyToUnit.unitModel = target;
        return this;
    }


    /// <summary>
    /// Attaches the finished unit entry to the open group. This needs a prior Start, or
    /// skillApplyTo is null, and a prior StartTarget. Clearing applyToUnit afterwards makes any
    /// stray Add call fail instead of writing into a committed entry.
    /// </summary>
    public BApplySkillModelBuilder EndTarget ()
    {
        skillApplyTo.unitActions.Add (applyToUnit);
        applyToUnit = null;
        return this;
    }

    /// <summary>
    /// Commits the open group and opens the next one. It runs even when no target was found for an
    /// optional group, so an empty group is still appended in that case.
    /// </summary>
    public void NextApplyTo()
    {
        if (skillApplyTo != null)
        {
            turn.applyToSet.Add(skillApplyTo);
        }

        skillApplyTo = new BSkillApplyToModel();
        applyToUnit = null;
    }

    /// <summary>
    /// Hands out the model without committing skillApplyTo, so callers must call NextApplyTo before
    /// Build or the last group is lost. Clearing turn keeps the builder from changing the returned
    /// model again until the next Start.
    /// </summary>
    public BApplySkillModel Build ()
    {
        skillApplyTo = null;
        BApplySkillModel t = turn;
        turn = null;
        return t;
    }

    /// <summary>
    /// Returns the command rather than the builder, so AddDamage can still set applyDamageToUnit,
    /// attacker and the counter flags after it has been appended to the open unit entry.
    /// </summary>
    public BDealDamageCommand AddDealDamage (BSkillModel skill, DamageType damageType, int damageAmount, bool isCrit, bool highResistance)
    {
        BDealDamageCommand effect = new BDealDamageCommand ();
        effect.skill = skill;
        effect.damageAmount = damageAmount;
        effect.damageType = damageType;
        effect.isCrit = isCrit;
        effect.highResistance = highResistance;
        effect.UpdateDebugInfo();

        applyToUnit.actions.Add (effect);
        return effect;
    }

    /// <summary>
    /// Records a one-shot bonus for the unit's next attack. It is added straight to the unit entry,
    /// never wrapped in a duration.
    /// </summary>
    public BApplySkillModelBuilder AddNextAttackExtraDamageCommand (float nextAttackExtraDamageAmount, bool isPercent)
    {
        BNextAttackExtraDamageCommand effect = new BNextAttackExtraDamageCommand ();
 		effect.Init(nextAttackExtraDamageAmount, isPercent);
        effect.UpdateDebugInfo();

        applyToUnit.actions.Add (effect);
        return this;
    }

    public BApplySkillModelBuilder AddNextTurnIncreasesDodgeChance (float nextTurnIncreasesDodgeChance)
    {
        BNextTurnIncreasesDodgeChanceCommand effect = new BNextTurnIncreasesDodgeChanceCommand ();
        effect.nextTurnIncreasesDodgeChance = nextTurnIncreasesDodgeChance;
        effect.UpdateDebugInfo();

        applyToUnit.actions.Add (effect);
        return this;
    }

    public BApplySkillModelBuilder AddReduceNextAttackDamage (float reduceNextAttackDamagePercent)
    {
        BReduceNextAttackDamageCommand effect = new BReduceNextAttackDamageCommand ();
        effect.reduceNextAttackDamagePercent = reduceNextAttackDamagePercent;
        effect.UpdateDebugInfo();

        applyToUnit.actions.Add (effect);
        return this;
    }

    /// <summary>
    /// Appends a heal of a fixed integer amount. The percent of max HP and the caster bonuses are
    /// already resolved by the Heal case.
    /// </summary>
    public BApplySkillModelBuilder AddHeal (BSkillModel skill, int amount)
    {
        BHealCommand effect = new BHealCommand ();
        effect.Init(skill, amount);
        effect.UpdateDebugInfo();

        applyToUnit.actions.Add (effect);
        return this;
    }

    public BApplySkillModelBuilder AddCure()
    {
        BCureCommand effect = new BCureCommand ();
        effect.UpdateDebugInfo();

        applyToUnit.actions.Add (effect);
        return this;
    }

    /// <summary>
    /// The shield amount arrives already rounded up by the BonusHealth case.
    /// </summary>
    public BApplySkillModelBuilder AddBonusHealthShield (int amount)
    {
        BBonusHealthShieldCommand effect = new BBonusHealthShieldCommand ();
        effect.hpAmount = amount;
        effect.UpdateDebugInfo();

        applyToUnit.actions.Add (effect);
        return this;
    }

    /// <summary>
    /// Adds a marker command. ProcessEffects looks for the Dodge marker to decide whether a dodge
    /// wipes the unit's other actions.
    /// </summary>
    public BApplySkillModelBuilder AddBasic (BBasicActionType op)
    {
        BBasicCommand effect = new BBasicCommand ();
        effect.op = op;
        effect.UpdateDebugInfo();

        applyToUnit.actions.Add (effect);
        return this;
    }

    /// <summary>
    /// Builds the full activation. For each apply-to group, targets are resolved once and then
    /// reused for every instance. For example, instanceCount 3 with two targets gives three
    /// committed groups of two unit entries each, and every effect is rolled again each time.
    /// Returns null as soon as a non-optional group has no targets, dropping any groups already
    /// built.
    /// </summary>
    public BApplySkillModel BuildFromSkillModel (BSkillModel skill)
    {
        Start (skill.owner, skill.SkillCode, skill.activateIndex);
        // Only this overload links the skill to the model; the single-group overload leaves
        // turn.skill unset.
        turn.skill = skill;

        foreach (var applyToGroup in skill.skillAsset.applyTo) {
            var targets = new List<BUnitModel> ();
            // The first lookup passes true. If it yields nobody, the call with false below serves
            // as the fallback.
            BTargetingModel.GetTargets (skill.owner.CombatModel.random, skill.owner, skill, targets, applyToGroup, true);
            for (var instance = 0; instance < applyToGroup.instanceCount; instance++) {
                // The retry sits inside the instance loop, so if the fallback also finds nobody it
                // is tried again for each remaining instance.
                if (targets.Count == 0) {
                    BTargetingModel.GetTargets (skill.owner.CombatModel.random, skill.owner, skill, targets, applyToGroup, false);
                }
                // An optional group with no targets skips the target loop but still reaches
                // NextApplyTo, committing an empty group.
                if (applyToGroup.optional == false && targets.Count == 0) {
                    return null;
                }
                foreach (var target in targets) {
                    StartTarget (target);
                    ProcessEffects(target, skill, applyToGroup);
                    EndTarget ();
                }
                NextApplyTo();
            }
        }
        return Build ();
    }

    /// <summary>
    /// Turns one group's effects into actions on the current unit entry. A dodge then overrides
    /// everything else: if a Dodge marker or a dodge-counter damage command is present, every other
    /// action for this target is discarded, and the list ends up holding only that first match.
    /// </summary>
    public void ProcessEffects(BUnitModel target, BSkillModel skill, SkillApplyToGroup applyGroup)
    {
        // With zero or one effect, the RandomEffect flag has no effect, and the single effect is
        // simply applied through the else branch.
        if (applyGroup.effects.Count > 1)
        {
            // Only the first effect's flag decides random mode. In that mode exactly one effect is
            // applied, picked by an index drawn from Range(0, Count), and the others are ignored.
            if (applyGroup.effects[0].HasParam(EffectModelParamType.RandomEffect))
            {
                int randomIndex = skill.owner.CombatModel.random.Range(0, applyGroup.effects.Count);
                AddEffectAction(applyGroup, skill, target, applyGroup.effects[randomIndex]);
            }
            else
            {
                foreach (var effect in applyGroup.effects)
                {
                    // AddEffectAction returns false after a dodge, which skips the remaining
                    // effects for this target.
                    if (!AddEffectAction(applyGroup, skill, target, effect))
                    {
                        break;
                    }
                }
            }
            
        }
        else
        {
            foreach (var effect in applyGroup.effects)
            {
                if (!AddEffectAction(applyGroup, skill, target, effect))
                {
                    break;
                }
            }
        }

        // Scans the actions in order and keeps the first dodge marker or dodge-counter command
        // found.
        BBaseCommand keep = null;
        foreach (var action in applyToUnit.actions)
        {
            if (action is BBasicCommand)
            {
                BBasicCommand cmd = (action as BBasicCommand);
                if (cmd.op == BBasicActionType.Dodge)
                {
                    keep = action;
                    break;
                }
            }
            if (action is BDealDamageCommand)
            {
                BDealDamageCommand cmd = (action as BDealDamageCommand);
                if (cmd.isDodgeCounter)
                {
                    keep = action;
                    break;
                }
            }
        }

        // Some commands are registered on the target's turn lists as soon as they are created; DOT
        // and health regen call AddRepeatTurnCommand, for example. Clearing only the action list
        // would leave them running, so they are first removed from those lists here.
        if (keep != null)
        {
            foreach (var action in applyToUnit.actions)
            {
                if (action is BRepeatTurnsCommand)
                {
                    applyToUnit.unitModel.turn.repeatTurnCommands.Remove(action as BRepeatTurnsCommand);
                }
            }
            foreach (var action in applyToUnit.actions)
            {
                if (action is BDurationCommand)
                {
                    applyToUnit.unitModel.turn.durationCommands.Remove(action as BDurationCommand);
                }
            }

            // After this step the unit entry holds exactly one action, the kept dodge result.
            applyToUnit.actions.Clear();
            applyToUnit.actions.Add(keep);
        }
    }

    /**
     * Used keep passives updated, when a single skill is added to a unit's passive skills in registered with combat model
     * */
    public BApplySkillModel BuildFromSkillModel (BSkillModel skill, SkillApplyToGroup applyGroup)
    {
        // Unlike the other overload, this one handles a single group once, ignoring instanceCount,
        // and does not set turn.skill.
        Start (skill.owner, skill.SkillCode, skill.activateIndex);
		var targets = new List<BUnitModel> ();
		// Uses the same two-step lookup as the main overload: the true call first, then the false
		// call only if no target was found.
		BTargetingModel.GetTargets (skill.owner.CombatModel.random, skill.owner, skill, targets, applyGroup, true);
		if (targets.Count == 0) {
            BTargetingModel.GetTargets (skill.owner.CombatModel.random, skill.owner, skill, targets, applyGroup, false);
		}
        // Returns null when a required group has no targets. An optional group with none still
        // yields a model holding one empty group.
        if (applyGroup.optional == false && targets.Count == 0)
        {
            return null;
        }
        foreach (var target in targets) {
			StartTarget (target);
            ProcessEffects(target, skill, applyGroup);
			EndTarget ();
		}
        // NextApplyTo must run before Build, or the only group would be dropped.
        NextApplyTo();

        return Build ();
    }

	/// <summary>
	/// Resolves a skill setting through the asset's Roll, using the skill's own random source, the
	/// owner's level and the skill level. Repeated calls for the same setting may therefore draw
	/// again.
	/// </summary>
	private float CalcFieldValue(BSkillModel skill, SkillSettingType settingType) {
		return skill.skillAsset.settings.Roll(skill.random, settingType,
                                            skill.owner.level, skill.skillLevel);
	}

	private bool GetIsPercent(BSkillModel skill, SkillSettingType settingType) {
		return skill.skillAsset.settings.GetIsPercent(settingType);
	}

    /// <summary>
    /// Wraps a command in a BDurationCommand unless no duration setting is given, in which case the
    /// command is added bare. Stun commands get extra handling. For example, a rolled duration of 4
    /// with stun resistance 0.25 becomes 3. With an average turn duration of 0.5 that becomes 1.5,
    /// and below 0.1 the factor is fixed at 0.1, giving 0.3. A stun on a stun-immune target adds
    /// nothing at all.
    /// </summary>
    private void AddDurationCommand(BSkillModel skill, BUnitModel target, SkillSettingType durationSettingType, BBaseCommand cmd)
    {
        if (durationSettingType == SkillSettingType.None)
        {
            applyToUnit.actions.Add(cmd);
		}
        else
        {
            float duration = CalcFieldValue(skill, durationSettingType);
            if (cmd is BStunCommand)
            {
                // The early return also skips the counter damage below, so a stun-immune target
                // never counters a stun.
                if (target.stats.immuneToStunnedCount > 0)
                    return;

                duration -= duration * target.stats.resistance.stun;
            
                float turnDuration = turn.owner.CombatModel.averageTurnDuration;
                float minTDuration = 0.1f;
                if (turnDuration < minTDuration)
                {
                    duration *= minTDuration;
                }
                else if (turnDuration < 1)
                {
                    duration *= turnDuration;
                }
                // The target's stun-type counters hit back at the skill owner. The counter command
                // is placed in this target's unit entry.
                AddCounterDamage(skill.owner, target, target, skill, false, DamageType.Stun);
            }
            
            // The skill's flat increaseDuration is added after the stun scaling, so it is never
            // scaled by resistance or turn length.
            duration += skill.stats.increaseDuration;
            cmd.UpdateDebugInfo();

            BDurationCommand durationEffect = new BDurationCommand();
            durationEffect.Init(target, cmd, duration);

            applyToUnit.actions.Add(durationEffect);
        }
	}

	/// <summary>
	/// Same wrapping as AddDurationCommand, but it takes the duration setting from the effect and
	/// has no stun-specific handling.
	/// </summary>
	private void AddCommand(EffectModelDef effect, BSkillModel skill, BUnitModel target, BBaseCommand cmd) {
        if (effect.durationSkillSetting == SkillSettingType.None)
        {
            applyToUnit.actions.Add(cmd);
		} 
        else
        {
            float duration = CalcFieldValue(skill, effect.durationSkillSetting);
            duration += skill.stats.increaseDuration;
            cmd.UpdateDebugInfo();

            BDurationCommand durationEffect = new BDurationCommand();
            durationEffect.Init(target, cmd, duration);

            applyToUnit.actions.Add(durationEffect);
		}

	}

	/// <summary>
	/// Effect params point at skill settings. A param mapped to None returns defaultValue without
	/// rolling; otherwise the mapped setting is rolled.
	/// </summary>
	private float CalcFieldParamValue(BSkillModel skill, EffectModelDef effect, EffectModelParamType paramType, float defaultValue = 0) {
		SkillSettingType fieldType = effect.GetParam(paramType);
		if (fieldType == SkillSettingType.None) {
			return defaultValue;
		}
		return CalcFieldValue(skill, fieldType);
	}

	/// <summary>
	/// True when the param maps to a real setting. Nothing is rolled, so no random draw is used.
	/// </summary>
	private bool HasFieldParamValue(BSkillModel skill, EffectModelDef effect, EffectModelParamType paramType) {
		SkillSettingType fieldType = effect.GetParam(paramType);
		return fieldType != SkillSettingType.None;
	}

	/// <summary>
	/// Checks the effect's HasParam instead of resolving the mapped setting. AddDamage uses it as a
	/// plain flag to choose whose HP the low-HP bonus looks at.
	/// </summary>
	private bool HasFieldParamField(BSkillModel skill, EffectModelDef effect, EffectModelParamType paramType) {
		return effect.HasParam(paramType);
	}

	/// <summary>
	/// Same as CalcFieldParamValue but reads the effect's conditions. AddEffectAction passes 1 as
	/// the default, so an effect with no Chance condition always fires.
	/// </summary>
	private float CalcFieldConditionValue(BSkillModel skill, EffectModelDef effect, EffectModelConditionParamType paramType, float defaultValue = 0) {
		SkillSettingType fieldType = effect.GetCondition(paramType);
		if (fieldType == SkillSettingType.None) {
			return defaultValue;
		} 
		return CalcFieldValue(skill, fieldType);
	}

	/// <summary>
	/// Lets the target strike back at the attacker for each of its counter entries of the given
	/// damage type. Each entry uses the target's CounterDamageType skill and deals the entry's own
	/// damage amount. The resulting commands go into the current unit entry, but each one is aimed
	/// at the attacker through applyDamageToUnit.
	/// </summary>
	private void AddCounterDamage(BUnitModel attacker,
                                    BUnitModel target,
                                    BUnitModel dealDamageToTarget,
                                    BSkillModel skill,
                                    bool fromCounter,
                                    DamageType damageType)
    {
        if (fromCounter)
            return; // can't counter an counter

        // Only one round of counters per unit entry: once any counter damage command is present,
        // later calls, such as those from bonus damage types, add nothing.
        foreach (var action in applyToUnit.actions)
        {
            var dealDamageCommand = action as BDealDamageCommand;
            if (dealDamageCommand != null && dealDamageCommand.isCounter)
            {
                return;
            }
        }

        List<BCounterDamage> counterDamageList = target.stats.GetCounterDamage(damageType);

        foreach (var counter in counterDamageList)
        {
            int counterDamage = counter.damage;
            BSkillModel counterSkill;
            SkillApplyToGroup applyGroup;
            EffectModelDef effect;
            if (target.GetSkillWithOp(EffectModelOp.CounterDamageType, out counterSkill, out applyGroup, out effect))
            {
                // Arguments are swapped on purpose. The original attacker is passed as the target
                // and the original target as the attacker, with fromCounter true, so this
                // AddDamage cannot be dodged and its own AddCounterDamage calls return at once.
                BDealDamageCommand counterEffect = AddDamage(applyGroup, counterSkill, attacker, effect, target, true, counterDamage);
                if (counterEffect == null)
                {
                    return;
                }
                counterEffect.isCounter = true;
            }
        }
    }

	/// <summary>
	/// Records a dodge. If the target has positive counter damage and owns a DodgeCounter skill, a
	/// counter hit flagged isDodgeCounter stands in for the Dodge marker. If the amount is positive
	/// but no such skill is found, neither a counter nor a Dodge marker is added.
	/// </summary>
	private void AddDodge(BUnitModel attacker, BUnitModel target, BUnitModel dealDamageToTarget, BSkillModel skill, bool fromCounter) {
        int counterDamage = target.stats.GetCounterDamage();
        if (counterDamage > 0 && !fromCounter)
        {
            float damage = counterDamage;
            BSkillModel counterSkill;
            SkillApplyToGroup applyGroup;
            EffectModelDef effect;
            if (target.GetSkillWithOp(EffectModelOp.DodgeCounter, out counterSkill, out applyGroup, out effect))
            {
                BDealDamageCommand dealDamageCommand = AddDamage(applyGroup, counterSkill, attacker, effect, target, true, counterDamage);
                if (dealDamageCommand == null)
                {
                    return;
                }
                dealDamageCommand.isDodgeCounter = true;
            }
        }
        else
        {
            AddBasic(BBasicActionType.Dodge);
        }
    }

    /// <summary>
    /// Builds one hit and returns its command, or returns null when the defender dodged. Steps run
    /// in a fixed order: dodge, defense changes, true-damage and crit rolls, base damage, attacker
    /// and defender modifiers, low-HP bonus, crit, receive-more, resistance through CalcDamage,
    /// then bonus, reflect, vampire, immunity, the pending damage increase and counters. Counters
    /// reach this method with attackerRef and counterDamage set.
    /// </summary>
    private BDealDamageCommand AddDamage(SkillApplyToGroup applyGroup, BSkillModel skill, BUnitModel target, EffectModelDef effect, 
                                            BUnitModel attackerRef = null, bool fromCounter = false, int counterDamage = 0)
    {
        BUnitModel caster = skill.owner;
        BUnitModel defender = target;
        // For a counter the attacker is the original target. For a normal hit it is the skill
        // owner.
        BUnitModel attacker = (attackerRef == null) ? caster : attackerRef;

        attacker.CombatModel.DebugMessage("#############" +
                                          " Start attack :" + attacker.unitCode +
                                          " attacking " + target.unitCode);
        
        // Dodge
        float dodgeChance = defender.stats.dodgeChance + defender.stats.nextTurnIncreasesDodgeChance;
        // The one-turn dodge bonus is used up by the first attack that reaches this point, even
        // when the result is then forced to no dodge. Example: dodge 0.1, bonus 0.2 and attacker
        // reduction 0.05 give 0.25, so a roll of 0.25 or below dodges.
        defender.stats.nextTurnIncreasesDodgeChance = 0.0f;
        dodgeChance -= attacker.stats.reduceEnemyDodgeChanceBonus;

		// The roll is drawn even when a stun or a counter later forces a hit.
		float rand = skill.owner.CombatModel.random.Range(0.0f, 1.0f);
        bool didDodge = rand <= dodgeChance;

        // Can't dodge when stunned
        if (target.IsStunned() || fromCounter)
        {
            didDodge = false;
        }
        if (didDodge)
        {
			bool undodgeable = HasFieldParamValue(skill, effect, EffectModelParamType.Undodgeable);
	        bool isAOEAttack = skill.skillAsset.IsAOEAttack();

	        // Undodgeable effects and area attacks ignore a successful dodge roll and go on to
	        // deal damage.
	        if (!undodgeable && !isAOEAttack) {
				AddDodge(attacker, target, defender, skill, fromCounter);
				return null;
	        }
        } 
		// does hit, now do damage

        float attackerAttack = attacker.stats.attack;
        float defenderDefense = defender.stats.defense;

        // Example: defense 100 with a 0.2 reduction lowers defense to 80 for this hit only; the
        // defender's stat is unchanged.
        float reduceDefenceAmount = defenderDefense * attacker.stats.reduceTargetsDefenceOnAttackPercent;
        if (reduceDefenceAmount > 0)
        {
            attacker.CombatModel.DebugMessage("Dec defence (reduceTargetsDefence:" + attacker.stats.reduceTargetsDefenceOnAttackPercent.ToString("0.0%") +") " +
                defenderDefense.ToString("N1") + "-" + reduceDefenceAmount.ToString("N1") + " = "
                + (defenderDefense - reduceDefenceAmount).ToString("N1") + " (new def). " +
                attacker.unitCode + " attacking " + target.unitCode);
            defenderDefense -= reduceDefenceAmount;
        }

        // Zero defense
        if (defender.stats.zeroDefenseCount > 0)
        {
            attacker.CombatModel.DebugMessage("Zero defense");
            defenderDefense = 0;
        }
       
        DamageType damageType = effect.damageType;
        // The true-damage roll is drawn only when the chance is positive, because of short-circuit
        // evaluation. It replaces the effect's damage type for the whole hit, bonus and reflect
        // types included.
        if ( attacker.stats.trueDamageChance > 0.0f
                && skill.owner.CombatModel.random.Range(0.0f, 1.0f) <= attacker.stats.trueDamageChance) {
            damageType = DamageType.TrueDamage;
        }
		bool highResistance = false;

        // crit
        float critChance = attacker.stats.critChance;

        critChance += CalcFieldParamValue(skill, effect, EffectModelParamType.IncreaseCritHitChance);
        // Strict less-than: a crit chance of 0 never crits. Crit immunity cancels the result after
        // the roll has been drawn.
        bool didCrit = skill.owner.CombatModel.random.Range(0.0f, 1.0f) < critChance;

        attacker.CombatModel.DebugMessage("critChance: " + critChance.ToString("0%"));

        if (defender.stats.immuneToCritsCount > 0)
        {
            didCrit = false;
        }

		// The main setting is rolled even for counters, then replaced by the counter amount.
		float damage = CalcFieldValue(skill, effect.mainSkillSetting);
        if (fromCounter)
        {
            damage = counterDamage;
        }

        // Example: a param value of 0.5 gives a 1.5 multiplier, which is passed to
        // CalcAttackerDamage.
        float extraStunnedDamageMultiplier = 1 + CalcFieldParamValue(skill, effect, EffectModelParamType.IncreaseStunnedDamage);
        
        // Uses the caster's stats, that is the skill owner's, rather than attacker's. For counters
        // both are the same unit.
        damage = caster.stats.CalcAttackerDamage(skill, damage, defender, extraStunnedDamageMultiplier, true);
        damage = defender.stats.CalcDefenderDamage(attacker, damage);

        // The bonus applies only when the threshold is positive. Example: threshold 0.3 and bonus
        // 0.5 with a target at 25% HP multiplies damage by 1.5. When the attacker flag is present,
        // the attacker's HP is checked instead.
        float moreDmgIfHPLessThan_hp = CalcFieldParamValue(skill, effect, EffectModelParamType.MoreDamageIfHPLessThan_hp);
        if (moreDmgIfHPLessThan_hp > 0)
        {
            bool byAttackerHPLessThan = HasFieldParamField(skill, effect, EffectModelParamType.MoreDamageIfHPLessThan_hpOfAttacker);
            float moreDmgIfHPLessThan_dmg = CalcFieldParamValue(skill, effect, EffectModelParamType.MoreDamageIfHPLessThan_damage);
            if ((byAttackerHPLessThan && attacker.HPPercent < moreDmgIfHPLessThan_hp) || (!byAttackerHPLessThan && defender.HPPercent < moreDmgIfHPLessThan_hp))
            {
                Debug.Log((byAttackerHPLessThan ? "Attacker HP " : "Target HP ")
                            + (byAttackerHPLessThan ? attacker.HPPercent.ToString("0%") : defender.HPPercent.ToString("0%"))
                            + " < " + moreDmgIfHPLessThan_hp.ToString("0%") + " => Inc damage " + moreDmgIfHPLessThan_dmg.ToString("0%"));
                damage *= 1 + moreDmgIfHPLessThan_dmg;
            }
        }


        // Negative results are clamped to 0 before the crit multiplier, so a crit cannot make
        // damage more negative.
        if (damage < 0)
        {
            damage = 0;
        }

        if (didCrit)
        {
            damage *= attacker.stats.critDamageMultiplier;
        }

        // Snapshot taken after crit but before receive-more. The next-attack reflect further down
        // is based on this value.
        float beforeReceiveMoreAndLessDamageDamage = damage;
        // Receive more damage:
        if (defender.stats.receiveMoreDamagePercent > 0.0f)
        {
            float amount = damage * defender.stats.receiveMoreDamagePercent;
            attacker.CombatModel.DebugMessage("receiveMoreDamage " + amount.ToString("N2"));
            damage += amount;
        }

        // Update attacker level with tier diff penalty
        float updatedAttacker = DataAsset.Instance.def.formulas.UpdateAttackerAttack(attacker.level, defender.level, attackerAttack);

        // Attack/Def damage multiplier
        float attackDefenseMultiplier = DataAsset.Instance.def.formulas.CalcAttackDefenseDamageMultiplier(updatedAttacker, defenderDefense);
        // The log adds 1 to show the multiplier as a total percentage, so 0.25 prints as 125.0%.
        attacker.CombatModel.DebugMessage("Attack/Def Damage Multiplier: " + (attackDefenseMultiplier + 1).ToString("0.0%"));

        // Penetration adds the attacker's stat for the final damage type to the effect's own
        // param, which is 0 when that param is unmapped.
        float paramPenetration = attacker.stats.penetration.GetRes(damageType) + CalcFieldParamValue(skill, effect, EffectModelParamType.Penetration);

        if (effect.HasParam(EffectModelParamType.IncreaseDamageByTargetsArmorPercent))
        {
            float armor = defender.stats.resistance.physical;
            // Armor is capped at the global resistance cap. Example: armor 0.4 under a 0.6 cap
            // raises damage by 40%.
            armor = Mathf.Min(armor, GameConstantsDef.Instance.resistanceCap);
            damage += damage * armor;
        }


        damage = defender.CalcDamage(damage, attacker.level, defender.level, attackerAttack, defenderDefense, damageType, out highResistance, paramPenetration);
        // Rounded up, so 12.1 becomes 13. Skill reflect and melee spikes below use this integer
        // value.
        int finalDamage = Mathf.CeilToInt(damage);

        BDealDamageCommand dealDamageCommand =  AddDealDamage(skill, damageType, finalDamage, didCrit, highResistance);
        dealDamageCommand.applyDamageToUnit = target;
        dealDamageCommand.attacker = attacker;

        // Each bonus is worked out from the resisted float damage. A percent bonus scales it, a
        // flat one is taken as is, and a crit multiplies the bonus again before a second
        // resistance pass. Example: 200 damage with a 10% bonus gives 20, and a 2x crit makes it
        // 40 before resistance. A bonus with type None takes the hit's type, and each bonus also
        // triggers counters of its type.
        foreach (var bonusDmg in attacker.stats.bonusDamageList)
        {
            float bonusDamage = (bonusDmg.isPercent) ? damage * bonusDmg.amount : bonusDmg.amount;
            if (didCrit)
            {
                bonusDamage *= attacker.stats.critDamageMultiplier;
            }
            bool bonusHighResistance;
            DamageType bonusDamageType = (bonusDmg.damageType == DamageType.None) ? damageType : bonusDmg.damageType;
            float paramBonusDamagePenetration = attacker.stats.penetration.GetRes(bonusDamageType);

            bonusDamage = target.CalcDamage(bonusDamage, attacker.level, defender.level, attacker.stats.attack,
                                            defender.stats.defense, bonusDamageType, out bonusHighResistance, paramBonusDamagePenetration);
            
            dealDamageCommand.AddBonusDamage(Mathf.CeilToInt(bonusDamage), bonusDamageType);
            AddCounterDamage(attacker, target, defender, skill, fromCounter, bonusDamageType);
        }

        // Type-matched bonuses skip both the crit multiplier and the resistance pass and are only
        // rounded up.
        foreach (var bonusDmg in attacker.stats.bonusDamageForAttackType) {
        	if (bonusDmg.damageType == damageType) {
        		float bonusDamage = bonusDmg.isPercent ? damage * bonusDmg.amount : bonusDmg.amount;
				dealDamageCommand.AddBonusDamage(Mathf.CeilToInt(bonusDamage), damageType);
        	}
        }

        // Reflect skill
        float reflectDamage = CalcFieldParamValue(skill, effect, EffectModelParamType.RefrectDamage);
        if (reflectDamage > 0) {
            bool reflectHighResistance;
            DamageType reflectDamageType = damageType;
            // Example: 90 final damage with 0.2 reflect gives 18, which then passes through the
            // attacker's own resistance.
            float reflectDamageAmount = Mathf.CeilToInt(finalDamage * reflectDamage);
            float paramReflectDamagePenetration = attacker.stats.penetration.GetRes(reflectDamageType);
            reflectDamageAmount = attacker.CalcRes(reflectDamageAmount, reflectDamageType, out reflectHighResistance, paramReflectDamagePenetration);

            if (reflectDamageType != DamageType.None)
                dealDamageCommand.AddReflectDamage(Mathf.CeilToInt(reflectDamageAmount), reflectDamageType);
        }

        // A one-shot reflect on the defender, cleared after its first use. It reflects the
        // pre-receive-more damage with no resistance pass; for example, 100 with 0.3 reflects 30.
        float nextAttackReflectDamagePercent = defender.stats.nextAttackReflectDamagePercent;
        if (nextAttackReflectDamagePercent > 0)
        {
            dealDamageCommand.AddReflectDamage(Mathf.CeilToInt(beforeReceiveMoreAndLessDamageDamage * nextAttackReflectDamagePercent), damageType);
            defender.stats.nextAttackReflectDamagePercent = 0;

        }
        // Reflect spikes
        if (applyGroup.selection == SelectionFilter.Melee)
	    {
	        foreach (var reflect in defender.stats.reflectMeleeAttacks)
	        {
	            float reflectedDamageAmount = reflect.isPercent ? finalDamage * reflect.amount : reflect.amount;

	            bool reflectHighResistance;
	            DamageType reflectDamageType = (reflect.damageType == DamageType.None) ? damageType : reflect.damageType;
	            float paramReflectDamagePenetration = attacker.stats.penetration.GetRes(reflectDamageType);
                reflectedDamageAmount = attacker.CalcRes(reflectedDamageAmount, reflectDamageType,
                                                         out reflectHighResistance, paramReflectDamagePenetration);

	            dealDamageCommand.AddReflectDamage(Mathf.CeilToInt(reflectedDamageAmount), reflectDamageType);
	        }
	    }
	    foreach (var reflect in defender.stats.reflectAttacks)
	    {
            // General reflect applies only to stun, fire and lightning hits. The check uses the
            // final type, so a true-damage roll skips this reflect.
            if (damageType == DamageType.Stun || damageType == DamageType.Fire || damageType == DamageType.Lightning)
            {
                float reflectedDamageAmount = reflect.isPercent ? finalDamage * reflect.amount : reflect.amount;
                bool reflectHighResistance;
                DamageType reflectDamageType = (reflect.damageType == DamageType.None) ? damageType : reflect.damageType;
                float paramReflectDamagePenetration = attacker.stats.penetration.GetRes(reflectDamageType);

                reflectedDamageAmount = attacker.CalcRes(reflectedDamageAmount, reflectDamageType,
                                                            out reflectHighResistance, paramReflectDamagePenetration);

                dealDamageCommand.AddReflectDamage(Mathf.CeilToInt(reflectedDamageAmount), reflectDamageType);
            }
        }

        // VampireHeal
        float vampireHealPercent = CalcFieldParamValue(skill, effect, EffectModelParamType.VampireHeal);
        if (vampireHealPercent > 0) {
            // Based on the resisted float damage before rounding. Example: 101.2 damage with 0.1
            // heals the attacker 11.
            dealDamageCommand.vampireHealToAttacker = Mathf.CeilToInt(damage * vampireHealPercent);
        }

        attacker.CombatModel.DebugMessage("#############" +
                     " End attack");

        // Each hit uses up one immunity charge and zeroes the main and bonus damage. Reflect
        // entries and vampireHealToAttacker keep the values already set.
        if (target.stats.immuneToDamageCount > 0)
        {
            target.stats.immuneToDamageCount -= 1;
            
            dealDamageCommand.isImmuneToDamage = true;

            dealDamageCommand.bonusDamage.Clear();
            dealDamageCommand.damageAmount = 0;
            dealDamageCommand.highResistance = false;
        }


        // The pending increase is applied after immunity, so an immune hit stays at 0. Example: 50
        // with 0.2 becomes 60.
        float increasedDamageForAttackPercent = attacker.stats.PopIncreasedDamageForAttack();
        if (increasedDamageForAttackPercent > 0)
        {
            dealDamageCommand.damageAmount += Mathf.CeilToInt(dealDamageCommand.damageAmount * increasedDamageForAttackPercent);
        }


        // Counters for the main type come last and are skipped for counter hits, so a counter can
        // never trigger another counter.
        AddCounterDamage(attacker, target, defender, skill, fromCounter, damageType);


        return dealDamageCommand;
    }

	// Returns whether the rest of the attack should proceed
	// Some cases, such as stun, warrant not following through with the attack
    private bool AddEffectAction(SkillApplyToGroup applyGroup, BSkillModel skill, BUnitModel target, EffectModelDef effect) {
        BUnitModel caster = skill.owner;

		// Example: chance 0.3 with a roll of 0.5 skips the effect and still returns true, so later
		// effects still run. The roll is drawn even when the chance is 1.
		float chance = CalcFieldConditionValue(skill, effect, EffectModelConditionParamType.Chance, 1);

        // Probablity an effect will happen 0.0 <-> 1.0
		if (skill.owner.CombatModel.random.Range(0.0f, 1.0f) > chance) {
			return true;
		}

        switch (effect.op) 
        {
			case EffectModelOp.DealDamage:
			{
                // AddDamage returns null only on a dodge, so a null here ends the effect chain for
                // this target.
                var dealDamageCommand = AddDamage(applyGroup, skill, target, effect);
                if (dealDamageCommand == null)
                {
                    return false;
                }
				break;
			}

			case EffectModelOp.Heal:
			{
				float healAmount = CalcFieldValue(skill, effect.mainSkillSetting);
				// A percent heal is a fraction of the target's max HP. Example: max HP 500 at 0.2
				// gives 100. The caster's flat bonus is added first, then the percent bonus scales
				// the sum; a negative result becomes 1.
				float healAmountPercent = GetIsPercent(skill, effect.mainSkillSetting) ? (target.maxHP * healAmount) : healAmount;

				healAmountPercent += caster.stats.extraHealHP;
				healAmountPercent *= (1.0f + caster.stats.extraHealPercent);

				if (healAmountPercent < 0) {
					healAmountPercent = 1.0f;
				}
				AddHeal(skill, Mathf.CeilToInt(healAmountPercent));		
				break;
			}

			case EffectModelOp.IncreaseArmor:
			{
				BIncreaseArmorCommand e  = new BIncreaseArmorCommand();
				float armor = CalcFieldValue(skill, effect.mainSkillSetting);
				e.Init(armor);
				AddDurationCommand(skill, target, effect.durationSkillSetting, e);
				break;
			}

			case EffectModelOp.ReduceDamageReceived:
			{
				BReduceDamageReceivedCommand e = new BReduceDamageReceivedCommand();
				float rdr = CalcFieldValue(skill, effect.mainSkillSetting);
				e.Init(rdr);
				AddDurationCommand(skill, target, effect.durationSkillSetting, e);
				break;
			}

            case EffectModelOp.ReduceTargetsResistance:
            {
				BReduceResistanceCommand e = new BReduceResistanceCommand();
				float reduceResist = CalcFieldValue(skill, effect.mainSkillSetting);
				e.Init(effect.damageType, reduceResist);
				AddDurationCommand(skill, target, effect.durationSkillSetting, e);
				break;
            }

			case EffectModelOp.ReduceTargetsArmor:
			{
				BReduceArmorCommand e = new BReduceArmorCommand();
				float reduceArmor = CalcFieldValue(skill, effect.mainSkillSetting);
				e.Init(reduceArmor);
				AddDurationCommand(skill, target, effect.durationSkillSetting, e);
				break;
			}

			case EffectModelOp.IncreaseDamage:
			{
				BIncreaseDamageCommand e = new BIncreaseDamageCommand();
				float multiplier = CalcFieldValue(skill, effect.mainSkillSetting);
				bool isPercent = GetIsPercent(skill, effect.mainSkillSetting);
				e.Init(multiplier, isPercent);
				AddDurationCommand(skill, target, effect.durationSkillSetting, e);
				break;
			}

			case EffectModelOp.IncreaseDefense:
			{
				BIncreaseDefenseCommand e = new BIncreaseDefenseCommand();
				float increaseDef = CalcFieldValue(skill, effect.mainSkillSetting);
				bool isPercent = GetIsPercent(skill, effect.mainSkillSetting);
				if (isPercent) {
					// Percent values are turned into an absolute amount from the target's current
					// defense, so 80 defense at 0.25 gives a bonus of 20.
					e.Init(skill, target.stats.defense * increaseDef, new System.Collections.Generic.List<SkillCode>());
				} else {
					e.Init(skill, increaseDef, new System.Collections.Generic.List<SkillCode>());
				}
				
				AddDurationCommand(skill, target, effect.durationSkillSetting, e);
				break;
			}

			case EffectModelOp.ReduceTargetsDefense:
			{
				BReduceDefenseCommand e = new BReduceDefenseCommand();
				float reduceDef = CalcFieldValue(skill, effect.mainSkillSetting);
				bool isPercent = GetIsPercent(skill, effect.mainSkillSetting);
				// The chances of this being an absolute # is slim, but calc gives that option
				if (isPercent) {
					reduceDef = target.stats.defense * reduceDef;
				}
				e.Init(skill, reduceDef);
				AddDurationCommand(skill, target, effect.durationSkillSetting, e);
				break;
			}

            case EffectModelOp.IncreaseAttack:
            {
                BIncreaseAttackCommand e = new BIncreaseAttackCommand();
                float increaseAtk = CalcFieldValue(skill, effect.mainSkillSetting);
				bool isPercent = GetIsPercent(skill, effect.mainSkillSetting);
				if (isPercent) {
					e.Init(skill, target.stats.attack * increaseAtk, new System.Collections.Generic.List<SkillCode>());
				} else {
					e.Init(skill, increaseAtk, new System.Collections.Generic.List<SkillCode>());
				}

				AddDurationCommand(skill, target, effect.durationSkillSetting, e);
				break;
			}

			case EffectModelOp.IncreaseDodgeChance:
			{
				BIncreaseDodgeChanceCommand e = new BIncreaseDodgeChanceCommand();
				float iac = CalcFieldValue(skill, effect.mainSkillSetting);
                // The skill's own increaseDodgeChance stat is added to the rolled value before the
                // command is built.
                iac += skill.stats.increaseDodgeChance;
				e.Init(iac, applyGroup.skills);
				AddDurationCommand(skill, target, effect.durationSkillSetting, e);
				break;
			}

			case EffectModelOp.ReduceTargetsAttack:
			{
				BReduceAttackCommand reduceAtkCommand = new BReduceAttackCommand();
				float reduceAtk = CalcFieldValue(skill, effect.mainSkillSetting);
				bool isPercent = GetIsPercent(skill, effect.mainSkillSetting);
				if (isPercent) {
					// Same percent conversion as defense, based on the target's current attack.
					reduceAtk = target.stats.attack * reduceAtk;
				}
				reduceAtkCommand.Init(skill, reduceAtk, new System.Collections.Generic.List<SkillCode>());
				AddDurationCommand(skill, target, effect.durationSkillSetting, reduceAtkCommand);		
				break;
			}

			case EffectModelOp.ReduceTargetsDamage:
			{
				BReduceDamageCommand reduceDmgCommand = new BReduceDamageCommand();
				float multiplier = CalcFieldValue(skill, effect.mainSkillSetting);
				reduceDmgCommand.Init(multiplier);
				AddDurationCommand(skill, target, effect.durationSkillSetting, reduceDmgCommand);		
				break;
			}

			case EffectModelOp.Slow: 
			{
				BSlowCommand slowCommand = new BSlowCommand();
				bool isPercent = GetIsPercent(skill, effect.mainSkillSetting);
				slowCommand.Init(CalcFieldValue(skill, effect.mainSkillSetting), isPercent, skill);
				AddDurationCommand(skill, target, effect.durationSkillSetting, slowCommand);
				break;
			}

			case EffectModelOp.IncreaseStunnedTargetDamage: 
			{
				BIncreaseStunnedTargetDamageCommand incStunnedDmgCommand = new BIncreaseStunnedTargetDamageCommand();
				float extraMultiplier = CalcFieldValue(skill, effect.mainSkillSetting);
				bool isPercent = GetIsPercent(skill, effect.mainSkillSetting);
				// A non-percent value is logged as an error but the command is still built with
				// it.
				if (!isPercent) {
					Debug.LogError("Only % values supported");
				}
				incStunnedDmgCommand.Init(extraMultiplier);
				AddDurationCommand(skill, target, effect.durationSkillSetting, incStunnedDmgCommand);
				break;
			}

			case EffectModelOp.Cure: 
			{
				AddCure();
				break;
			}

			case EffectModelOp.ReduceSkillCooldowns: 
			{
				BReduceSkillCooldownsCommand reduceSkillCommand = new BReduceSkillCooldownsCommand();
				bool isPercent = GetIsPercent(skill, effect.mainSkillSetting);
				reduceSkillCommand.Init(CalcFieldValue(skill, effect.mainSkillSetting), isPercent, applyGroup.skills);
				AddDurationCommand(skill, target, effect.durationSkillSetting, reduceSkillCommand);
				break;
			}

			case EffectModelOp.Untargetable: 
			{
				BUntargetableCommand untargetableCommand = new BUntargetableCommand();
				AddDurationCommand(skill, target, effect.durationSkillSetting, untargetableCommand);
				break;
			}

			case EffectModelOp.Agro:
			{
				BAgroCommand agro = new BAgroCommand();
				AddDurationCommand(skill, target, effect.durationSkillSetting, agro);
				break;
			}

			case EffectModelOp.DisableSoulSkill:
			{
				BDisableSoulSkillCommand cmd = new BDisableSoulSkillCommand();
				AddDurationCommand(skill, target, effect.durationSkillSetting, cmd);
				break;
			}

			case EffectModelOp.NextAttackExtraDamage:
			{
				float nextAttackExtraDamageAmount = CalcFieldValue(skill, effect.mainSkillSetting);
				bool isPercent = GetIsPercent(skill, effect.mainSkillSetting);
				
				// The next-attack, next-turn-dodge and reduce-next-attack effects are added
				// directly, with no duration wrapper.
				AddNextAttackExtraDamageCommand(nextAttackExtraDamageAmount, isPercent);
			}
			break;

			case EffectModelOp.NextTurnIncreasesDodgeChance: {
				float nextTurnIncreasesDodgeChance = CalcFieldValue(skill, effect.mainSkillSetting);
				AddNextTurnIncreasesDodgeChance(nextTurnIncreasesDodgeChance);
			}
			break;

			case EffectModelOp.ReduceNextAttackDamage: {
				float reduceNextAttackDamagePercent = CalcFieldValue(skill, effect.mainSkillSetting);
				AddReduceNextAttackDamage(reduceNextAttackDamagePercent);
			}
			break;
			case EffectModelOp.FreezeTarget:
			{
				// All four stun variants go through the stun branch of AddDurationCommand, which
				// applies immunity, resistance, turn-length scaling and stun counters.
				BStunCommand stunCommand = new BStunCommand();
				stunCommand.Init(BStunType.Freeze);
				AddDurationCommand(skill, target, effect.durationSkillSetting, stunCommand);
				break;
			}
			case EffectModelOp.StunTargetPhysical:
			{
				BStunCommand stunCommand = new BStunCommand();
				stunCommand.Init(BStunType.Physical);
				AddDurationCommand(skill, target, effect.durationSkillSetting, stunCommand);
				break;
			}
			case EffectModelOp.TurnIntoToad:
			{
				BStunCommand stunCommand = new BStunCommand();
				stunCommand.Init(BStunType.Toad);
				AddDurationCommand(skill, target, effect.durationSkillSetting, stunCommand);
				break;
			}
			case EffectModelOp.PolymorphTarget:
			{
				BStunCommand stunCommand = new BStunCommand();
				stunCommand.Init(BStunType.Polymorph);
				AddDurationCommand(skill, target, effect.durationSkillSetting, stunCommand);
				break;
			}

			case EffectModelOp.DOT:
            {
                // Cannot DOT when unit has already died
                if (applyToUnit.actions.Count == 0)
                {
                    BUnitModel defender = target;
                    BUnitModel attacker = caster;

                    // Dodge
                    float dodgeChance = defender.stats.dodgeChance + defender.stats.nextTurnIncreasesDodgeChance;
                    defender.stats.nextTurnIncreasesDodgeChance = 0.0f;
                    dodgeChance -= attacker.stats.reduceEnemyDodgeChanceBonus;

                    float rand = skill.owner.CombatModel.random.Range(0.0f, 1.0f);
                    // This check has no exemption for undodgeable effects or area attacks, and it
                    // always passes false for fromCounter to AddDodge.
                    bool didDodge = rand <= dodgeChance;
                    // Can't dodge when stunned
                    if (target.IsStunned())
                    {
                        didDodge = false;
                    }
                    if (didDodge)
                    {
                        AddDodge(attacker, target, defender, skill, false);
                        return false; // do don't proceed with rest of attack since target dodged
                    }
                }


                // The duration is rounded down before increaseDuration is added and then rounded
                // up. Example: 3.7 becomes 3, plus 0.5 gives 3.5, which becomes 4.
                int duration = Mathf.FloorToInt(CalcFieldValue(skill, effect.durationSkillSetting));
                duration = Mathf.CeilToInt(duration + skill.stats.increaseDuration);
                BDOTCommand dotCommand = new BDOTCommand();
                dotCommand.RepeatInit(duration, skill, effect, 1);
				dotCommand.Init(skill, caster, effect.damageType);
				// The command is registered on the target right away and also recorded in the unit
				// entry, so ProcessEffects can take it back off if a dodge wins.
				target.turn.AddRepeatTurnCommand(dotCommand);
				applyToUnit.actions.Add (dotCommand);
				break;
			}

			case EffectModelOp.HealthRegen:
			{
				// Unlike DOT, health regen neither adds increaseDuration nor rolls for dodge.
				int duration = Mathf.FloorToInt(CalcFieldValue(skill, effect.durationSkillSetting));
                BHealthRegenCommand healthRegenCommand = new BHealthRegenCommand();
                healthRegenCommand.RepeatInit(duration, skill, effect, 1);
				target.turn.AddRepeatTurnCommand (healthRegenCommand);
				applyToUnit.actions.Add (healthRegenCommand);
				break;
			}

			case EffectModelOp.IncreaseAllResistances: {
				BIncreaseResistanceCommand e = new BIncreaseResistanceCommand();
				float increaseAtk = CalcFieldValue(skill, effect.mainSkillSetting);
				e.Init(DamageType.AllResistances, increaseAtk);
				AddDurationCommand(skill, target, effect.durationSkillSetting, e);
            }

            break;
            case EffectModelOp.BonusHealth:
            {
                float hpAmount = CalcFieldValue(skill, effect.mainSkillSetting);
                // Example: 100 HP with a 0.2 increase gives a shield of 120.
                float bonusHP = hpAmount * skill.stats.increaseBonusHealthPercent;
                if (bonusHP > 0)
                {
                    Debug.Log("Bonus health " + hpAmount + "+" + bonusHP);
                }
                hpAmount += bonusHP;
                AddBonusHealthShield(Mathf.CeilToInt(hpAmount));
            }
			
			break;

			case EffectModelOp.ReflectDamageWhenAttackedNext: {
				float amount = CalcFieldValue(skill, effect.mainSkillSetting);
				var reflectDamageCommand = new BReflectDamageWhenAttackedNextCommand();
				reflectDamageCommand.Init(amount);
				applyToUnit.actions.Add (reflectDamageCommand);
			}
				
			break;

			case EffectModelOp.ReflectMeleeAttacks: {
				BReflectMeleeDamageCommand reflectDamageCommand = new BReflectMeleeDamageCommand();
				float amount = CalcFieldValue(skill, effect.mainSkillSetting);
				bool isPercent = GetIsPercent(skill, effect.mainSkillSetting);
				reflectDamageCommand.Init(amount, effect.damageType, isPercent);
				AddDurationCommand(skill, target, effect.durationSkillSetting, reflectDamageCommand);
			}
				
				break;

			case EffectModelOp.ExtraDamageForDamageType: {
				BBonusDamageCommand reflectDamageCommand = new BBonusDamageCommand();
				float amount = CalcFieldValue(skill, effect.mainSkillSetting);
				bool isPercent = GetIsPercent(skill, effect.mainSkillSetting);
				reflectDamageCommand.Init(amount, effect.damageType, isPercent);
				AddDurationCommand(skill, target, effect.durationSkillSetting, reflectDamageCommand);
				break;
			}


			case EffectModelOp.InstantlyRemoveActiveSkillCooldowns: {
				BInstantlyRemoveActiveSkillCooldownsCommand cmd = null;
		               // Without a main setting, the command is built with a value of 1.
		               if (effect.mainSkillSetting != SkillSettingType.None)
		            {
						float fValue = CalcFieldValue(skill, effect.mainSkillSetting);
						cmd = new BInstantlyRemoveActiveSkillCooldownsCommand(skill, fValue, null);
						
					} 
					else
					{
						cmd = new BInstantlyRemoveActiveSkillCooldownsCommand(skill, 1f, null);
					}
					applyToUnit.actions.Add (cmd);
					
			}
				break;

			case EffectModelOp.IncreaseAttackedDamage: {
					BReceiveMoreDamagePercentCommand increaseAttackedDamage = new BReceiveMoreDamagePercentCommand();
					float increaseAttackedDamagePercent = CalcFieldValue(skill, effect.mainSkillSetting);
					increaseAttackedDamage.Init(skill, increaseAttackedDamagePercent, new System.Collections.Generic.List<SkillCode>());
					AddDurationCommand(skill, target, effect.durationSkillSetting, increaseAttackedDamage);
				}

				break;

			case EffectModelOp.ZeroDefense: {
				BZeroDefenseCommand zeroDefenseCommand = new BZeroDefenseCommand();
				zeroDefenseCommand.Init();
				AddDurationCommand(skill, target, effect.durationSkillSetting, zeroDefenseCommand);
			}
				
				break;

			case EffectModelOp.SummonOrc:
			{
	                BSummonCommand cmd = new BSummonCommand();
	                // The rolled level is rounded up.
	                int level = Mathf.CeilToInt(CalcFieldValue(skill, effect.mainSkillSetting));
                TeamMemberDef member = cmd.BuildTeamMemberDef(level, UnitCode.Orc, caster);
	                cmd.Init(member);
	                applyToUnit.actions.Add(cmd);                
	            }
	            break;

			case EffectModelOp.SummonLesserDemon:
			{
	                BSummonCommand cmd = new BSummonCommand();
	                int level = Mathf.CeilToInt(CalcFieldValue(skill, effect.mainSkillSetting));
                TeamMemberDef member = cmd.BuildTeamMemberDef(level, UnitCode.LesserDemon, caster);
	                cmd.Init(member);
	                applyToUnit.actions.Add(cmd);                
	            }
	            break;

			case EffectModelOp.SummonDragonMinion:
			{
					// Fills row 0 of the caster's team, columns 0 to 2. A cell gets a new minion
					// only if it is empty or its unit is dead, and dead units are sent to the
					// graveyard at once while the model is still being built.
					for (int column = 0; column < 3; column++)
					{
					var existingUnit = caster.team.GetUnit(0, column);
					if (existingUnit == null || existingUnit.IsAlive() == false)
					{
						if (existingUnit != null)
						{
						    caster.team.SendUnitsAtCellToGraveyard(0, column);
						}
						BSummonCommand cmd = new BSummonCommand();
						// The level is rolled separately for each column filled.
						int level = Mathf.CeilToInt(CalcFieldValue(skill, effect.mainSkillSetting));
						TeamMemberDef member = cmd.BuildTeamMemberDef(level, UnitCode.DragonMinion, caster);
						member.row = 0;
						member.column = column;
						cmd.Init(member);
						applyToUnit.actions.Add(cmd);
					}
						
		            }
	            }
	            break;

			case EffectModelOp.SummonZombie:
			{
	                BSummonCommand cmd = new BSummonCommand();
	                // Example: a caster at level 2 gives level 0, which is raised to the minimum
	                // of 1.
	                int level = caster.level - 2;
	                if(level < 1) {
	                    level = 1;
	                }
                TeamMemberDef member = cmd.BuildTombstoneTeamMemberDef(level, UnitCode.Zombie, caster);
	                cmd.Init(member);
	                applyToUnit.actions.Add(cmd);                
	            }
	            break;

            case EffectModelOp.Revive:
            {
                BReviveCommand cmd = new BReviveCommand();
                float hpPercent = CalcFieldValue(skill, effect.mainSkillSetting);
                // Example: 400 max HP at 0.5 revives with 200.
                cmd.Init(Mathf.CeilToInt(target.stats.maxHP * hpPercent));
                applyToUnit.actions.Add(cmd);
            } 
            break;

            case EffectModelOp.TargetWeakness:
            {
                BIncreaseAttackDamageForTargetCommand cmd = new BIncreaseAttackDamageForTargetCommand();
                float damagePercent = CalcFieldValue(skill, effect.mainSkillSetting);
                cmd.Init(caster, damagePercent);
                AddDurationCommand(skill, target, effect.durationSkillSetting, cmd);
            }
            break;

            case EffectModelOp.RemoveBuffs:
            {
                BRemoveBuffsCommand cmd = new BRemoveBuffsCommand();
                // The command receives the mapped setting type itself, not a rolled value.
                cmd.Init(skill, effect.GetParam(EffectModelParamType.DealDamageForEachBuffRemoved));
                applyToUnit.actions.Add(cmd);
            }
            break;

            case EffectModelOp.SpawnMage:
            {
                BSpawnMageCommand cmd = new BSpawnMageCommand();
                // The spawned unit uses fixed arguments, with no values read from the skill.
                TeamMemberDef member = cmd.BuildTeamMemberDef(1, UnitCode.Mage, 1, 0);
                cmd.Init(member);
                applyToUnit.actions.Add(cmd);
            }
        	break;

            case EffectModelOp.CoverAllies:
            {
                BCoverAlliesCommand cmd = new BCoverAlliesCommand();
                float percent = CalcFieldValue(skill, effect.mainSkillSetting);
                cmd.Init(percent);
                AddDurationCommand(skill, target, effect.durationSkillSetting, cmd);
            }
        	break;

            case EffectModelOp.GuardOtherPlayers:
            {
                BGuardTargetCommand guardCommand = new BGuardTargetCommand();
                AddDurationCommand(skill, target, effect.durationSkillSetting, guardCommand);
            }
            break;

			case EffectModelOp.GuardWhenNextAllyAttacked:
			{
				BGuardWhenNextAllyAttackedCommand guardWhenNextAllyAttackedCommand = new BGuardWhenNextAllyAttackedCommand();
				applyToUnit.actions.Add (guardWhenNextAllyAttackedCommand);

			}
			break;

			case EffectModelOp.MirrorImage:
			{
                BMirrorImageCommand cmd = new BMirrorImageCommand();
                float mirrorImageHPIncrease = 1 + caster.stats.increaseMirrorImageHPPercent;
                // HP comes from the skill's own CalcFieldValue for setting Y, scaled by the
                // caster's bonus. Example: 200 with 0.1 gives 220.
                int hp = Mathf.CeilToInt(skill.CalcFieldValue(SkillSettingType.Y) * mirrorImageHPIncrease);
                cmd.Init(cmd.BuildTeamMemberDef(caster, hp));
                AddDurationCommand(skill, target, effect.durationSkillSetting, cmd);
			}
			break;

			case EffectModelOp.AddSoulPoints:
			{
                BAddSoulPointsCommand cmd = new BAddSoulPointsCommand();
                float soulPoints = CalcFieldValue(skill, effect.mainSkillSetting);
                cmd.Init(Mathf.CeilToInt(soulPoints));
                applyToUnit.actions.Add(cmd);
			}
			break;

			case EffectModelOp.SoulPointsDamage:
			{
                BSoulPointsDamageCommand cmd = new BSoulPointsDamageCommand();
                float maxHPPercent = CalcFieldValue(skill, effect.mainSkillSetting);
                cmd.Init(skill);
                applyToUnit.actions.Add(cmd);
			}
			break;

            case EffectModelOp.ImmuneToDamageForTurns:
            {
                BImmuneToDamageCommand cmd = new BImmuneToDamageCommand();
                // The turn count is rounded up, so 1.2 becomes 2.
                int turnCount = Mathf.CeilToInt(CalcFieldValue(skill, effect.mainSkillSetting));
                cmd.Init(turnCount);
                applyToUnit.actions.Add(cmd);
            }
			break;

            case EffectModelOp.IncreaseAttackDamageForTurns:
            {
                BIncreaseAttackDamageForTurnsCommand cmd = new BIncreaseAttackDamageForTurnsCommand();
                // The turn count comes from the duration setting and the percent from the main
                // setting, and the command is added without a duration wrapper.
                float turnCountf = CalcFieldValue(skill, effect.durationSkillSetting);
                int turnCounti = Mathf.CeilToInt(turnCountf);
                float incPercent = CalcFieldValue(skill, effect.mainSkillSetting);
                cmd.Init(turnCounti, incPercent);
                applyToUnit.actions.Add(cmd);
            }
            break;
            // Unhandled ops are logged and still return true, so the remaining effects in the
            // group keep running.
            default:
                Debug.LogError("NYI " + effect.op);
                break;
        }
        return true;
    }
}
