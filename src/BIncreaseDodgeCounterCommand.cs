/*
 * Buff command that adds a flat bonusCounterDamage to a unit's stats on Apply and subtracts the
 * same amount on Undo, firing the matching trigger after each change. Init supplies the source
 * skill and the amount.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BIncreaseDodgeCounterCommand : BBaseCommand
{
	public int bonusCounterDamage;
	public BSkillModel skill;
	public SkillSettingType settingType;
	public BIncreaseDodgeCounterCommand () : base ()
	{
		
	}

	public void Init(BSkillModel skill, int bonusCounterDamage)
	{
		this.skill = skill;
		this.bonusCounterDamage = bonusCounterDamage;
	}
	
	public override void Apply (BUnitModel target)
	{
		target.stats.bonusCounterDamage += bonusCounterDamage;
		target.TriggerProcessCommand (this);
	}
	
	public override void Undo (BUnitModel target)
	{
		target.stats.bonusCounterDamage -= bonusCounterDamage;
		target.TriggerUndoCommand (this);
	}

	public override BBaseCommand Clone (BCombatModel cloneCombat)
	{
		var undo = new BIncreaseDodgeCounterCommand ();
		undo.bonusCounterDamage = bonusCounterDamage;
		// The skill reference goes through cloneCombat.GetConvertSkill instead of being shared
		// directly.
		undo.skill = cloneCombat.GetConvertSkill(skill);
		return undo;
	}
}
