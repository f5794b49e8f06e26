/*
 * Gives a unit a counter that reacts to chosen incoming damage types. Apply registers a counter
 * entry in the unit's stats with the damage range and the counter damage type, and Undo removes
 * that same entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class BDamageTypeCounterCommand : BBaseCommand
{
	public int minCounterDamage;
	public int maxCounterDamage;
	public BSkillModel skill;
	public SkillSettingType settingType;
	public List<DamageType> conditionDamageTypes;
	public DamageType counterDamageType;

	/// <summary>
	/// Handle returned by Apply. Undo removes this object from the stats list, so Undo needs an
	/// earlier Apply on the same instance.
	/// </summary>
	private BUnitModelDamageTypeCounter counter;
	
	public BDamageTypeCounterCommand()
	{
	}
	
	public void Init(BSkillModel skill, int minCounterDamage, int maxCounterDamage, List<DamageType> conditionDamageTypes, DamageType counterDamageType)
	{
		this.skill = skill;
		this.minCounterDamage = minCounterDamage;
		this.maxCounterDamage = maxCounterDamage;
		// The caller's list is stored as is, so later edits to it show here; Clone gives the copy
		// its own list instead.
		this.conditionDamageTypes = conditionDamageTypes;
		this.counterDamageType = counterDamageType;
	}
	
	public override void Apply(BUnitModel target)
	{
		this.counter = target.stats.AddDamageTypeCounter(this.conditionDamageTypes, this.minCounterDamage, this.maxCounterDamage, this.counterDamageType);
		target.TriggerProcessCommand(this);
	}
	
	public override void Undo(BUnitModel target)
	{
		target.stats.damageTypeCounters.Remove(this.counter);
		target.TriggerUndoCommand(this);
	}
	
	public override BBaseCommand Clone (BCombatModel cloneCombat)
	{
		BDamageTypeCounterCommand cmd = new BDamageTypeCounterCommand();
		cmd.minCounterDamage = this.minCounterDamage;
		cmd.maxCounterDamage = this.maxCounterDamage;
		cmd.skill = cloneCombat.GetConvertSkill(this.skill);
		cmd.conditionDamageTypes = new List<DamageType>();
		cmd.conditionDamageTypes.AddRange(this.conditionDamageTypes);
		cmd.counterDamageType = this.counterDamageType;
		return cmd;
	}
}
