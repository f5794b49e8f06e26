/*
 * Applies a one-off heal: Apply adds the skill owner's flat heal bonus, multiplies by its
 * percentage bonus, passes the value through PvpSyncUtil.FixFloat, rounds up, heals, and keeps the
 * amount Heal returned in healAmount.
 */
using UnityEngine;

public class BHealCommand : BBaseCommand {
	public int healAmount;
	public BSkillModel skill;

	public BHealCommand() {

	}

	public void Init(BSkillModel skill, int healAmount) {
		this.skill = skill;
		this.healAmount = healAmount;
	}

	public override void Apply (BUnitModel target) { 			
		float healAmount2 = healAmount;

		// With no skill there are no bonuses and the healer passed to Heal is null.
		if (skill != null) {
			healAmount2 += skill.owner.stats.extraHealHP;
			// For example 40 with extraHealHP 10 and extraHealPercent 0.5 gives 75.
			healAmount2 *= (1f + skill.owner.stats.extraHealPercent);
		}

		healAmount2 = PvpSyncUtil.FixFloat(healAmount2);

		healAmount2 = target.Heal(skill == null ? null : skill.owner, Mathf.CeilToInt(healAmount2));
		this.healAmount = Mathf.RoundToInt(healAmount2);

		target.TriggerProcessCommand (this);

		target.CombatModel.DebugCmdMessage(this, target, "Heal " + healAmount2 + " hp", true);
	}
	
	public override BBaseCommand Clone(BCombatModel cloneCombat) {
		return new BHealCommand() {
			healAmount = healAmount,
			skill = cloneCombat.GetConvertSkill(skill)
		};
	}
}
