/*
 * Turns each unit's passive skills and gear bonuses into stat changes and battle commands before a
 * fight. CreatePassiveStarSkills walks every unit of a team. For each unit it calls
 * CreatePassiveSkills for passive skills above level zero, adds weapon and armor-set bonus effects
 * to the unit's stats, and then calls FillAllSkills. CreatePassiveSkills builds one BSkillModel
 * per apply-to group and resolves that group's targets. For every target and effect it maps the
 * effect op to a command, with values rolled or bounded from the skill's settings through the
 * private Calc helpers. Each command is then either registered as a self-HP trigger, or applied
 * (only when the skill has no trigger) and stored in the target's passive command list, with
 * cross-team targets also recorded on the owner.
 */
using UnityEngine;
using System.Collections.Generic;

public class BPassiveSkillModelBuilder
{
    /// <summary>
    /// Units are handled in list order. For each unit, its passive skills are built first, then
    /// weapon and armor bonuses, then FillAllSkills, so FillAllSkills sees everything the earlier
    /// steps added. Skills whose asset is not Passive, and passive skills at level 0 or below,
    /// produce nothing.
    /// </summary>
    public static void CreatePassiveStarSkills(BTeamModel team)
    {
        foreach (BUnitModel unit in team.units)
        {
            TeamMemberDef tm = unit.teamMember;

            foreach (SkillLevelDef sk in tm.skills)
            {
                if (sk.SkillAsset.skillType == SkillType.Passive)
                {
                    if (sk.level > 0)
                    {
                        CreatePassiveSkills(unit, sk.SkillAsset, sk.level);
                    }
                }
            }

            if (unit.teamMember.HasWeapon())
            {
                // Gear bonus effects go straight into unit.stats through BUnitModelGearStatsBuff
                // rather than through the command path of CreatePassiveSkills, so they get no
                // targets, triggers or commands.
                BUnitModelGearStatsBuff.AddPassiveEffects(unit.stats, tm.weapon.weaponDef.bonusEffects);
            }
            if (unit.teamMember.HasArmorSet())
            {
                BUnitModelGearStatsBuff.AddPassiveEffects(unit.stats, tm.armorSet.armorDef.bonusEffects);
            }

            // Runs once per unit, after all of that unit's passive skills and gear effects have
            // been added.
            unit.FillAllSkills();
        }
    }

    /// <summary>
    /// Rolls one value for a setting from the skill asset, passing the skill's random source, the
    /// owning unit's level and the skill level. Every effect that calls this for a given target
    /// gets its own roll, so values are not shared between targets or groups.
    /// </summary>
    private static float CalcFieldValue(BSkillModel skill, SkillSettingType settingType)
    {
        return skill.skillAsset.settings.Roll(skill.random, settingType, skill.owner.level, skill.skillLevel);
    }

    /// <summary>
    /// Returns the lower bound for the setting at the owner's level and skill level, with no random
    /// source. It is used where a command needs a range rather than a single roll.
    /// </summary>
    private static float CalcMinFieldValue(BSkillModel skill, SkillSettingType settingType)
    {
        return skill.skillAsset.settings.MinRoll(settingType, skill.owner.level, skill.skillLevel);
    }

    /// <summary>
    /// Upper bound counterpart of CalcMinFieldValue, with the same inputs and no random source.
    /// </summary>
    private static float CalcMaxFieldValue(BSkillModel skill, SkillSettingType settingType)
    {
        return skill.skillAsset.settings.MaxRoll(settingType, skill.owner.level, skill.skillLevel);
    }

    /// <summary>
    /// Tells whether the setting is expressed as a percent. Callers use it either to choose between
    /// scaling a stat and using a flat amount, or only to log a form they do not handle.
    /// </summary>
    private static bool GetIsPercent(BSkillModel skill, SkillSettingType settingType)
    {
        return skill.skillAsset.settings.GetIsPercent(settingType);
    }

    /// <summary>
    /// Resolves which setting feeds the given effect parameter. When the effect maps it to
    /// SkillSettingType.None, defaultValue (0 unless given) is returned and nothing is rolled.
    /// </summary>
    private static float CalcFieldParamValue(BSkillModel skill, EffectModelDef effect, EffectModelParamType paramType, float defaultValue = 0.0f)
    {
        SkillSettingType settingType = effect.GetParam(paramType);

        if (settingType == SkillSettingType.None)
        {
            return defaultValue;
        }
        else
        {
            return CalcFieldValue(skill, settingType);
        }
    }

    /// <summary>
    /// Same lookup for effect conditions. Callers treat a result above 0 as "condition present", so
    /// with the default of 0 a missing condition turns the conditional branch off.
    /// </summary>
    private static float CalcFieldConditionValue(BSkillModel skill, EffectModelDef effect, EffectModelConditionParamType paramType, float defaultValue = 0.0f)
    {
        SkillSettingType settingType = effect.GetCondition(paramType);

        if (settingType == SkillSettingType.None)
        {
            return defaultValue;
        }
        else
        {
            return CalcFieldValue(skill, settingType);
        }
    }

    /// <summary>
    /// Builds the passive effects of one skill at skillLevel for owner, and returns at once when
    /// the level is 0 or below. Each group in skillAsset.applyTo gets its own skill model, targets
    /// and rolls. For example, a skill with two groups adds two entries to owner.passiveSkills.
    /// </summary>
    public static void CreatePassiveSkills(BUnitModel owner, SkillAsset skillAsset, int skillLevel)
    {
        if (skillLevel <= 0)
        {
            return;
        }

        foreach (SkillApplyToGroup group in skillAsset.applyTo)
        {
            BSkillModel skill = new BSkillModel();
            // Init binds the model to owner, asset and level. The Calc helpers later read these
            // back through skill.owner.level, skill.skillLevel and skill.skillAsset.
            skill.Init(owner, skillAsset, skillLevel);

            List<BUnitModel> units = new List<BUnitModel>();
            // GetTargets fills the fresh units list with this group's targets, using the owner's
            // random source.
            BTargetingModel.GetTargets(owner.random, owner, skill, units, group, false);

            // The skill is registered before any effect is built, so it is listed even if every
            // effect of the group is skipped or unknown.
            owner.passiveSkills.Add(skill);

            // Commands are created inside this loop, so every target gets its own command
            // instances and its own rolled values. Two targets of the same group can therefore end
            // up with different amounts.
            foreach (BUnitModel target in units)
            {
                BBaseCommand cmd = null;

                foreach (EffectModelDef effect in group.effects)
                {
                    
                    // Cleared for every effect so that a command built for the previous effect is
                    // never reapplied when this op builds none, as with FireOfRebirth, unknown ops
                    // or the branches that continue.
                    cmd = null;
                    switch (effect.op)
                    {
                        case EffectModelOp.IncreaseDodgeChance:
                            {
                                var c = new BIncreaseDodgeChanceCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                // The dodge bonus is passed together with the group's skill list.
                                c.Init(value, group.skills);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.IncreaseArmor:
                            {
                                BIncreaseArmorCommand c = new BIncreaseArmorCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                c.Init(value);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.IncreaseDamage:
                            {
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                bool isPercent = GetIsPercent(skill, effect.mainSkillSetting);

                                // A positive TargetHPLessThanPercent condition turns this effect
                                // into a stat rule instead of a command.
                                // AddIncDamageIfTargetHpLessThan receives the threshold and the
                                // bonus in that order, and continue then skips the command
                                // handling below, including the SelfHPLessThanPercent check.
                                float healthPer = CalcFieldConditionValue(skill, effect, EffectModelConditionParamType.TargetHPLessThanPercent);
                                if (healthPer > 0)
                                {
                                    if (!isPercent)
                                    {
                                        // A flat value is only logged here; it is still stored
                                        // unchanged.
                                        Debug.LogError("Only % supported");
                                    }
                                    target.stats.AddIncDamageIfTargetHpLessThan(healthPer, value);
                                    continue;
                                }

                                BIncreaseDamageCommand c = new BIncreaseDamageCommand();
                                // Without the target-HP condition, the damage bonus becomes a
                                // command tied to the group's skills and carrying the percent
                                // flag.
                                c.applyToSkills = group.skills;
                                c.Init(value, isPercent);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.IncreaseMaxHealth:
                            {
                                var c = new BIncreaseMaxHealthCommand();
                                // The max-health bonus is rounded up to a whole number. A roll of
                                // 12.1 gives 13, and 12.0 stays 12.
                                int value = (int)Mathf.Ceil(CalcFieldValue(skill, effect.mainSkillSetting));
                                c.Init(value);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.IncreaseAllResistances:
                            {
                                BIncreaseResistanceCommand c = new BIncreaseResistanceCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                // All resistances are raised through the shared resistance command
                                // with DamageType.AllResistances. IncreaseSingleResistance below
                                // uses the same command with the effect's own damage type.
                                c.Init(DamageType.AllResistances, value);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.IncreasesTrainingPoints:
                            {
                                var c = new BIncreaseTrainingPointsCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                c.Init(value);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.IncreasesGold:
                            {
                                var c = new BIncreaseGoldCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                c.Init(value);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.IncreaseCritChance:
                            {
                                BIncreaseCritChanceCommand c = new BIncreaseCritChanceCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                c.Init(value);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.IncreaseTrueDamageChance:
                            {
                                BIncreaseTrueDamageChanceCommand c = new BIncreaseTrueDamageChanceCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                c.Init(value);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.IncreaseSingleResistance:
                            {
                                BIncreaseResistanceCommand c = new BIncreaseResistanceCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                c.Init(effect.damageType, value);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.IncreaseSinglePenetration:
                            {
                                BIncreasePenetrationCommand c = new BIncreasePenetrationCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                c.Init(effect.damageType, value);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.IncreaseDuration:
                            {
                                BIncreaseDurationCommand c = new BIncreaseDurationCommand();
                                // The duration bonus is bound to the group's skill list before
                                // Init runs.
                                c.applyToSkills = group.skills;
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                c.Init(value);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.IncreaseHealEffect:
                            {
                                BIncreaseHealEffectCommand c = new BIncreaseHealEffectCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                bool isPercentValue = GetIsPercent(skill, effect.mainSkillSetting);
                                // The heal bonus keeps the percent flag, so the command itself
                                // decides how to interpret the value.
                                c.Init(value, isPercentValue);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.ReduceHealEffect:
                            {
                                BReduceHealEffectCommand c = new BReduceHealEffectCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                bool isPercentValue = GetIsPercent(skill, effect.mainSkillSetting);
                                c.Init(value, isPercentValue);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.ReduceSkillCooldowns:
                            {
                                BReduceSkillCooldownsCommand c = new BReduceSkillCooldownsCommand();
                                bool isPercentValue = GetIsPercent(skill, effect.mainSkillSetting);

                                var value = CalcFieldValue(skill, effect.mainSkillSetting);

                                // The command is fully built first, but the Chance check below can
                                // still discard it.
                                c.Init(value, isPercentValue, group.skills);
                                cmd = c;

                                // A positive Chance condition only logs for this op. cmd is
                                // cleared and continue moves to the next effect, so the cooldown
                                // reduction is dropped entirely for this target.
                                float chance = CalcFieldConditionValue(skill, effect, EffectModelConditionParamType.Chance);
                                if (chance > 0)
                                {
                                    Debug.LogError("No supported");
                                    cmd = null;
                                    continue;
                                }
                            }
                            break;

                        case EffectModelOp.StartSkillReduceCooldowns:
                            {
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                bool isPercentValue = GetIsPercent(skill, effect.mainSkillSetting);

                                BReduceSkillCooldownsCommand c = new BReduceSkillCooldownsCommand();
                                c.Init(value, isPercentValue, group.skills);

                                // only on start turn
                                float chance = CalcFieldConditionValue(skill, effect, EffectModelConditionParamType.Chance);
                                // With a positive chance, the command is handed to the target's
                                // turn as a start-skill trigger with that chance. It then skips
                                // the regular apply path, because cmd is null and continue is
                                // taken. Without a chance it falls through as an ordinary passive
                                // command.
                                if (chance > 0)
                                {
                                    target.turn.AddStartSkillChanceTrigger(c, chance);
                                    cmd = null;
                                    continue;
                                }

                                cmd = c;
                            }
                            break;

                        case EffectModelOp.ReduceTargetsDefense:
                            {
                                var c = new BReduceDefenseCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                // The reduction is a fixed amount computed from the target's
                                // defense at build time. For example, defense 200 and value 0.1
                                // give 20, and later changes to defense do not alter it.
                                c.Init(skill, target.stats.defense * value);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.ReduceReduceTargetsDefense:
                            {
                                var c = new BReduceReduceDefenseCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                bool isPercentValue = GetIsPercent(skill, effect.mainSkillSetting);
                                // Flat values are only logged; the value is still passed on
                                // unchanged.
                                if (!isPercentValue)
                                {
                                    Debug.LogError("Not supported");
                                }
                                c.Init(skill, value, group.skills);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.IncreaseDefense:
                            {
                                BIncreaseDefenseCommand c = new BIncreaseDefenseCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                bool isPercentValue = GetIsPercent(skill, effect.mainSkillSetting);
                                // With no group skills, a percent value is converted into a flat
                                // amount from the target's current defense (defense 150 and value
                                // 0.2 give 30), and a flat value is used as is. With group skills
                                // the raw value is always passed and is expected to be a percent.
                                if (group.skills.Count == 0)
                                {
                                    if (isPercentValue)
                                    {
                                        c.Init(skill, target.stats.defense * value, group.skills);
                                    }
                                    else
                                    {
                                        c.Init(skill, value, group.skills);
                                    }
                                }
                                else
                                {
                                    if (!isPercentValue)
                                    {
                                        Debug.LogError("Not supported");
                                    }
                                    c.Init(skill, value, group.skills);
                                }
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.IncreaseAttack:
                            {
                                BIncreaseAttackCommand c = new BIncreaseAttackCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                bool isPercentValue = GetIsPercent(skill, effect.mainSkillSetting);
                                // Same rule as IncreaseDefense, but for attack. For example,
                                // attack 80 with a 0.25 percent value and no group skills gives a
                                // flat 20.
                                if (group.skills.Count == 0)
                                {
                                    if (isPercentValue)
                                    {
                                        c.Init(skill, target.stats.attack * value, group.skills);
                                    }
                                    else
                                    {
                                        c.Init(skill, value, group.skills);
                                    }
                                }
                                else
                                {
                                    if (!isPercentValue)
                                    {
                                        Debug.LogError("Not supported");
                                    }
                                    c.Init(skill, value, group.skills);
                                }
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.IncreaseStunnedTargetDamage:
                            {
                                BIncreaseStunnedTargetDamageCommand c = new BIncreaseStunnedTargetDamageCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                bool isPercentValue = GetIsPercent(skill, effect.mainSkillSetting);
                                // Flat values are only logged; Init receives the value unchanged
                                // and no percent flag.
                                if (!isPercentValue)
                                {
                                    Debug.LogError("Only % values supported");
                                }

                                c.Init(value);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.ReduceInitiative:
                            {
                                var c = new BReduceInitiativeCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                c.Init(value);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.BonusHealth:
                            {
                                BBonusHealthShieldCommand c = new BBonusHealthShieldCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                // The shield amount is rounded up to a whole number, so 7.2
                                // becomes 8.
                                c.Init((int)Mathf.Ceil(value));
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.HealthRegen:
                            {
                                int time = -1; // infinity
                                BHealthRegenCommand c = new BHealthRegenCommand();

                                int duration = 1;
                                // The duration defaults to 1 when the effect has no duration
                                // setting. Otherwise it is rolled and rounded up, so 2.3 gives 3.
                                if (effect.durationSkillSetting != SkillSettingType.None)
                                {
                                    duration = (int)Mathf.Ceil(CalcFieldValue(skill, effect.durationSkillSetting));
                                }

                                // time is passed as -1, which the inline note marks as infinite.
                                // The command is registered as a repeat-turn command on the target
                                // here and then also goes through the regular apply and
                                // passive-list path below.
                                c.RepeatInit(time, skill, effect, duration);
                                target.turn.AddRepeatTurnCommand(c);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.WardingSpirits:
                            {
                                BWardingSpiritsCommand c = new BWardingSpiritsCommand();
                                // Unlike the other ops, this one reads the fixed settings X, Y and
                                // Z through the skill model instead of effect.mainSkillSetting. Y
                                // is rounded up to whole turns.
                                float baseShield = skill.CalcFieldValue(SkillSettingType.X);
                                int maxTurns = (int)Mathf.Ceil(skill.CalcFieldValue(SkillSettingType.Y));
                                float shieldPerc = skill.CalcFieldValue(SkillSettingType.Z);

                                c.Init(baseShield, maxTurns, shieldPerc, skill);

                                // Like HealthRegen, it is registered for repeated turns and also
                                // goes through the regular path below.
                                target.turn.AddRepeatTurnCommand(c);

                                cmd = c;
                            }
                            break;

                        case EffectModelOp.DefyDeath:
                            {
                                var c = new BDefyDeathCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                c.Init(value);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.ReflectMeleeAttacks:
                            {
                                var c = new BReflectMeleeDamageCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                bool isPercentValue = GetIsPercent(skill, effect.mainSkillSetting);
                                // Both reflect ops pass value, the effect's damage type and the
                                // percent flag in the same order.
                                c.Init(value, effect.damageType, isPercentValue);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.ReflectDamage:
                            {
                                var c = new BReflectDamageCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                bool isPercentValue = GetIsPercent(skill, effect.mainSkillSetting);
                                c.Init(value, effect.damageType, isPercentValue);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.ExtraDamageForDamageType:
                            {
                                var c = new BBonusDamageForAttackTypeCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                bool isPercentValue = GetIsPercent(skill, effect.mainSkillSetting);
                                // The bonus damage command takes the effect's damage type and the
                                // percent flag along with the value.
                                c.Init(value, effect.damageType, isPercentValue);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.FindWeakness:
                            {
                                var c = new BReduceTargetsDefenseOnAttackPercentCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                             
                                c.Init(value);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.AutoReviveOnce:
                            {
                                BAutoReviveOnceCommand c = new BAutoReviveOnceCommand();
                                float percent = CalcFieldValue(skill, effect.mainSkillSetting);
                                // The revive HP is taken from the target's maxHP at build time and
                                // rounded up. For example, maxHP 250 with 0.33 gives 82.5, which
                                // becomes 83.
                                c.Init((int)Mathf.Ceil(target.maxHP * percent));
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.IncreaseBonusHealthPercent:
                            {
                                BIncreaseBonusHealthPercentCommand c = new BIncreaseBonusHealthPercentCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                c.Init(value, group.skills);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.ReduceTargetsAttack:
                            {
                                BReduceAttackCommand c = new BReduceAttackCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                bool isPercentValue = GetIsPercent(skill, effect.mainSkillSetting);
                                if (!isPercentValue)
                                {
                                    Debug.LogError("Passive skill: ReduceTargetsAttack. " +
                                                   "Only % values supported." + skill.SkillCode);
                                }
                                // null is passed where other commands receive the skill model. The
                                // value goes through even when it is not a percent, after a log
                                // that names the skill code.
                                c.Init(null, value, group.skills);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.IncreaseAttackedDamage:
                            {
                                BReceiveMoreDamagePercentCommand c = new BReceiveMoreDamagePercentCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                bool isPercentValue = GetIsPercent(skill, effect.mainSkillSetting);
                                if (!isPercentValue)
                                {
                                    Debug.LogError("Passive skill: IncreaseAttackedDamage. " +
                                                   "Only % values supported." + skill.SkillCode);
                                }
                                // Same pattern as ReduceTargetsAttack: the skill argument is null,
                                // and non-percent values are logged but kept.
                                c.Init(null, value, group.skills);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.Heal:
                            {
                                BHealCommand c = new BHealCommand();
                                // Uses a fixed second argument of 1 and takes no rolled value.
                                c.Init(skill, 1);

                                cmd = c;
                            }
                            break;

                        case EffectModelOp.SpawnMage:
                            {
                                BSpawnMageCommand c = new BSpawnMageCommand();
                                // The spawned unit's definition is built from fixed arguments
                                // only; no skill setting is read.
                                TeamMemberDef tm = c.BuildTeamMemberDef(1, UnitCode.Mage, 1, 0);
                                c.Init(tm);

                                cmd = c;
                            }
                            break;

                        case EffectModelOp.IncreaseMirrorImageHPPercent:
                            {
                                BIncreaseMirrorImageHPPercentCommand c = new BIncreaseMirrorImageHPPercentCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                c.Init(value);

                                cmd = c;
                            }
                            break;

                        case EffectModelOp.Slow:
                            {
                                BSlowCommand c = new BSlowCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                bool isPercentValue = GetIsPercent(skill, effect.mainSkillSetting);
                                c.Init(value, isPercentValue, skill);

                                cmd = c;
                            }
                            break;

                        case EffectModelOp.AddSoulPoints:
                            {
                                BAddSoulPointsCommand c = new BAddSoulPointsCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                // Soul points are rounded up to an integer before Init.
                                c.Init((int)(Mathf.Ceil(value)));

                                cmd = c;
                            }
                            break;

                        case EffectModelOp.NextAttackExtraDamage:
                            {
                                BNextAttackExtraDamageCommand c = new BNextAttackExtraDamageCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);
                                bool isPercentValue = GetIsPercent(skill, effect.mainSkillSetting);
                                c.Init(value, isPercentValue);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.DodgeCounter:
                            {
                                BDodgeCounterCommand c = new BDodgeCounterCommand();
                                // This op uses the setting's bounds instead of a roll, and both
                                // are rounded up. For example, 2.4 and 4.0 become 3 and 4.
                                float valueMin = CalcMinFieldValue(skill, effect.mainSkillSetting);
                                float valueMax = CalcMaxFieldValue(skill, effect.mainSkillSetting);

                                c.Init(skill, (int)Mathf.Ceil(valueMin), (int)Mathf.Ceil(valueMax));
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.CounterDamageType:
                            {
                                BDamageTypeCounterCommand c = new BDamageTypeCounterCommand();
                                float valueMin = CalcMinFieldValue(skill, effect.mainSkillSetting);
                                float valueMax = CalcMaxFieldValue(skill, effect.mainSkillSetting);

                                // Same min and max rounding as DodgeCounter. The condition damage
                                // types and the effect damage type are also passed along.
                                c.Init(skill, (int)Mathf.Ceil(valueMin), (int)Mathf.Ceil(valueMax), 
                                    effect.conditionDamageTypes, effect.damageType);
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.IncreaseDodgeCounter:
                            {
                                BIncreaseDodgeCounterCommand c = new BIncreaseDodgeCounterCommand();
                                float value = CalcFieldValue(skill, effect.mainSkillSetting);

                                // The roll is rounded up to an integer before Init.
                                c.Init(skill, (int)(Mathf.Ceil(value)));
                                cmd = c;
                            }
                            break;

                        case EffectModelOp.ImmuneToCrits:
                            {
                                // These ops carry no value, so a bare command is built and then
                                // goes through the normal path.
                                cmd = new BImmuneToCritsCommand();
                            }
                            break;

                        case EffectModelOp.ImmuneToStunned:
                            {
                                cmd = new BImmuneToStunnedCommand();
                            }
                            break;

                        case EffectModelOp.DisableHealTarget:
                            {
                                cmd = new BDisableHealTargetCommand();
                            }
                            break;

                        case EffectModelOp.InstantlyRemoveActiveSkillCooldowns:
                            {
                                // Built with the skill, a factor of 1.0 and a null third argument.
                                // No setting is read.
                                cmd = new BInstantlyRemoveActiveSkillCooldownsCommand(skill, 1.0f, null);
                            }
                            break;

                        case EffectModelOp.FireOfRebirth:
                            {
                                // The skill and its min and max damage bounds are written into the
                                // owner's stats, not the target's. cmd stays null, so nothing
                                // below runs. With several targets the same fields are overwritten
                                // with identical values, because the bounds involve no randomness.
                                float minValue = CalcMinFieldValue(skill, effect.mainSkillSetting);
                                float maxValue = CalcMaxFieldValue(skill, effect.mainSkillSetting);
                                skill.owner.stats.fireOfRebirthSkill = skill;
                                skill.owner.stats.minFireOfRebirthDamage = minValue;
                                skill.owner.stats.maxFireOfRebirthDamage = maxValue;
                            }
                            break;

                        // An unknown op is logged and leaves cmd null, so the effect is skipped
                        // for this target.
                        default:

                            // not supported
                            Debug.LogError("Unknown cmd " + effect.op);
                            break;
                    }

                    // This condition is evaluated for every effect that reaches this point, before
                    // the null check. A positive result defers the command to a self-HP trigger on
                    // the target's turn instead of applying it now.
                    float healthTrigger = CalcFieldConditionValue(skill, effect, EffectModelConditionParamType.SelfHPLessThanPercent);
                    if (cmd == null)
                    {
                        continue;
                    }
                    else if (healthTrigger > 0)
                    {
                        target.turn.AddPassiveSkillHPTrigger(cmd, healthTrigger);
                    }
                    else
                    {
                        // The command is applied immediately only when the skill asset has no
                        // trigger. Either way it is recorded in target.turn.passiveCommands.
                        if (skill.skillAsset.skillTrigger == SkillTrigger.None)
                        {
                            cmd.Apply(target);
                        }

                        target.turn.passiveCommands.Add(cmd);

                        // only add trigger if we can be target
                        if (owner.team != target.team)
                        {
                            owner.turn.AddPassiveTargetCommand(cmd, target);
                        }
                    }
                }
            }
        }
    }
}
