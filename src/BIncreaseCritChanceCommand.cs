/*
 * Raises a unit's crit chance by a flat fraction while active: Apply adds critChanceIncrease and
 * Undo subtracts it, logging old and new values as whole percentages, and a null target makes
 * either call return with no change.
 */
using UnityEngine;

public class BIncreaseCritChanceCommand : BBaseCommand {
    public float critChanceIncrease;

    public BIncreaseCritChanceCommand() {

    }

    public override BBaseCommand Clone(BCombatModel cloneCombat) {
        return new BIncreaseCritChanceCommand() {
            critChanceIncrease = critChanceIncrease
        };
    }

    public void Init(float critChanceIncrease) {
        this.critChanceIncrease = critChanceIncrease;
    }

	public override void Apply(BUnitModel target) {
        // A null target skips the change, the trigger and the log together.
        if (target == null)
            return;

		// For example 0.1 with an increase of 0.15 logs 10% => 25%, and Undo then logs 25% => 10%.
		float preValue = target.stats.critChance;
		target.stats.critChance += critChanceIncrease;
		target.TriggerProcessCommand(this);

		target.CombatModel.DebugCmdMessage(this, target, "Start Inc crit Chance " + preValue.ToString("0%") + " => " + target.stats.critChance.ToString("0%"), true);
	}

	public override void Undo(BUnitModel target) {
        if (target == null)
            return;
        
        float preValue = target.stats.critChance;
		target.stats.critChance -= critChanceIncrease;
		target.TriggerUndoCommand(this);

		target.CombatModel.DebugCmdMessage(this, target, "End Inc crit Chance " + preValue.ToString("0%") + " => " + target.stats.critChance.ToString("0%"), false);
	}

	public override bool IsBuff {
		get {
			return true;
		}
	}

	public override string FormatBuff() {
		// Fills the Value field of the localized text with the increase as a whole percentage,
		// e.g. 15%.
		return Localization.Instance.GetFormatedText("Combat.Info.IncreaseCritChance", "Value", critChanceIncrease.ToString("0%"));
	}
	
	public override CommandBuffType BuffType {
		get {
			return CommandBuffType.Attack;
		}
	}

	public override void UpdateDebugInfo() {
		debugInfo = "Increase crit Chance by " + critChanceIncrease.ToString("0%");
	}
}
