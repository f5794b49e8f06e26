/*
 * Heals a unit by a fixed amount on each repeated turn through the BRepeatTurnsCommand base:
 * OnTurnApply scales fixedHealAmount by the skill owner's heal bonuses, heals, and appends the
 * result to healAmounts, which GetCurrentHealAmount reads at the base's readIndex.
 */
using System.Collections.Generic;
using UnityEngine;

public class BFixedHealthRegenCommand : BRepeatTurnsCommand {
	public int fixedHealAmount;
	public List<int> healAmounts = new List<int>();

	public BFixedHealthRegenCommand() {
	}

	public override BBaseCommand Clone(BCombatModel cloneCombat) {
		BFixedHealthRegenCommand cmd = new BFixedHealthRegenCommand();
		CloneInto(cmd, cloneCombat);

		cmd.healAmounts = new List<int>();
		cmd.healAmounts.AddRange(healAmounts);

		cmd.fixedHealAmount = fixedHealAmount;
			
		return cmd;
	}

	public int GetCurrentHealAmount() {
		return healAmounts[readIndex];
	}

	public override void OnTurnApply(BUnitModel target) {
		float healFixedDamage = fixedHealAmount;

		int healAmount = Mathf.CeilToInt(healFixedDamage);
			
		float finalHealAmount = healAmount;
			
		finalHealAmount += skill.owner.stats.extraHealHP;
		// Flat bonus first, then the percentage: 50 with extraHealHP 10 and extraHealPercent 0.2
		// gives (50 + 10) * 1.2 = 72.
		finalHealAmount *= (1f + skill.owner.stats.extraHealPercent);
			
		int healAmount2 = Mathf.CeilToInt(finalHealAmount);
			
		healAmount = target.Heal(skill.owner, healAmount2);
		// Stores what target.Heal returns, while the debug line below shows the requested
		// healAmount2.
		healAmounts.Add(healAmount);
		target.TriggerProcessCommand(this);
			
		target.CombatModel.DebugCmdMessage(this, target, "Health Regen " + healAmount2 + " hp", true);
	}

	public override void Undo(BUnitModel target) {
		target.TriggerUndoCommand(this);
			
		target.CombatModel.DebugCmdMessage(this, target, "End Health Regen", false);
	}
	
	public override bool IsBuff {
		get {
			return true;
		}
	}
	
	public override CommandBuffType BuffType {
		get {
			return CommandBuffType.Health;
		}
	}
}
