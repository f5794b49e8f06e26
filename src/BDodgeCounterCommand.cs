/*
 * Raises the damage range of a unit's dodge counter: Apply adds minCounterDamage and
 * maxCounterDamage to its stats and Undo subtracts them, so ranges of 5–10 and 3–4 combine to
 * 8–14.
 */
using UnityEngine;

public class BDodgeCounterCommand : BBaseCommand {
	public int minCounterDamage;
	public int maxCounterDamage;
	public BSkillModel skill;
	public SkillSettingType settingType;
	
	public BDodgeCounterCommand() {
		
	}
	
	public void Init(BSkillModel skill, int minCounterDamage, int maxCounterDamage) {
		this.skill = skill;
		this.minCounterDamage = minCounterDamage;
		this.maxCounterDamage = maxCounterDamage;
	}
	
	public override void Apply(BUnitModel target) {
		target.stats.minDodgeCounterDamage += minCounterDamage;
		target.stats.maxDodgeCounterDamage += maxCounterDamage;
		target.TriggerProcessCommand(this);
	}

	public override void Undo(BUnitModel target) {
		target.stats.minDodgeCounterDamage -= minCounterDamage;
		target.stats.maxDodgeCounterDamage -= maxCounterDamage;
		target.TriggerUndoCommand(this);
	}	
	
	/// <summary>
	/// The range is copied and the skill is mapped into the cloned combat through GetConvertSkill.
	/// </summary>
	public override BBaseCommand Clone(BCombatModel cloneCombat) {		
		return new BDodgeCounterCommand() {
			minCounterDamage = minCounterDamage,
			maxCounterDamage = maxCounterDamage,
			skill = cloneCombat.GetConvertSkill(skill)
		};
	}
}
