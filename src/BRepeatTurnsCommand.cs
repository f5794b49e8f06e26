/*
 * Base for commands that act over several turns. NextTurn is called once per turn and returns true
 * when the command should be removed. Its first acting call only triggers the start; later acting
 * calls run OnTurnApply and count towards repeatCount, and when the count is reached the command
 * undoes itself unless its skill is passive.
 */
using UnityEngine;
using System.Collections.Generic;

public class BRepeatTurnsCommand : BBaseCommand
{

	public BSkillModel skill;
	public EffectModelDef effect;
	/// <summary>
	/// Number of turn effects already run, not counting the start call.
	/// </summary>
	public int readIndex;
	/// <summary>
	/// A negative value means the command is never removed by count.
	/// </summary>
	public int repeatCount;
	public List < BBaseCommand > commands = new List < BBaseCommand > ();
	private int tickIndex;
	private bool firstApply = true;
	/// <summary>
	/// Acts only on ticks where tickIndex is a multiple of this value, so it must not be zero.
	/// </summary>
	private int everyTurnIndex = 1;
	public BRepeatTurnsCommand ()
	{
	}
	
	public float CalcFieldValue (BSkillModel skill, SkillSettingType settingType)
	{
		return skill.skillAsset.settings.Roll (skill.random, settingType, skill.owner.level, skill.skillLevel);
	}
	
	/// <summary>
	/// Returns defaultValue when the effect has no setting mapped for the given parameter;
	/// otherwise rolls the mapped setting through CalcFieldValue.
	/// </summary>
	public float CalcFieldParamValue (BSkillModel skill, EffectModelDef effect, EffectModelParamType paramType, float defaultValue = 0.0f)
	{
		SkillSettingType settingType = effect.GetParam (paramType);
		if (settingType == SkillSettingType.None)
		{
			return defaultValue;
		}
		return CalcFieldValue (skill, settingType);
	}
	
	public override void Apply (BUnitModel target)
	{
		// The first Apply only signals the start; later ones run the per-turn effect.
		if (firstApply)
		{
			target.TriggerStartCommand(this);
			firstApply = false;
		}
		else
		{
			OnTurnApply (target);
		}
	}

	public virtual void OnTurnApply(BUnitModel target)
	{
	}
	
	public void RepeatInit (int repeatCount, BSkillModel skill, EffectModelDef effect, int everyTurnIndex = 1)
	{
		this.skill = skill;
		this.effect = effect;
		this.repeatCount = repeatCount;
		this.everyTurnIndex = everyTurnIndex;
	}
	
	public bool NextTurn (BApplySkillModel turn, BUnitModel target)
	{
		// A dead target ends the command at once without running its effect or Undo.
		if (!target.IsAlive())
		{
			return true;
		}
		// With everyTurnIndex 2, ticks 0, 2 and 4 act and ticks 1 and 3 only advance the counter.
		if ((tickIndex % everyTurnIndex) != 0)
		{
			tickIndex++;
			return false;
		}
		
		tickIndex++;
		
		bool wasFirstApply = firstApply;
		
		Apply (target);
		
		// The start call does not count as a turn, so readIndex is not advanced.
		if (wasFirstApply)
		{
			return false;
		}
		
		readIndex++;
		// With repeatCount 3 and everyTurnIndex 1: tick 0 starts, ticks 1 to 3 run OnTurnApply,
		// and readIndex reaches 3 on the third, which returns true.
		bool remove = (repeatCount >= 0) && readIndex >= repeatCount;
		if (remove)
		{
			if (skill.skillAsset.skillType != SkillType.Passive)
			{
                Undo(target);				
			}
		}
		return remove;
	}
	
	/// <summary>
	/// Copies the private counters and firstApply so the clone resumes at the same turn, and clones
	/// each inner command into the cloned combat.
	/// </summary>
	public void CloneInto (BRepeatTurnsCommand c, BCombatModel cloneCombat)
	{
		c.skill = cloneCombat.GetConvertSkill(skill);
		c.effect = effect;
		c.readIndex = readIndex;
		c.repeatCount = repeatCount;
		c.everyTurnIndex = everyTurnIndex;
		c.tickIndex = tickIndex;
		c.commands = new List<BBaseCommand>();
		foreach(var command in commands)
		{
			c.commands.Add(command.Clone(cloneCombat));
		}
		c.firstApply = firstApply;
	}

    public override BBaseCommand Clone(BCombatModel cloneCombat)
    {
        BRepeatTurnsCommand c = new BRepeatTurnsCommand();
        CloneInto(c, cloneCombat);
        return c;
    }
}
