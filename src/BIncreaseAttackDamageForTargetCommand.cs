/*
 * Makes a unit take more damage from one specific attacker: Apply registers the attacker and
 * increaseDamagePercent in the unit's stats and keeps the returned record, and Undo hands that
 * same record to RemoveIncreaseAttackDamageForTarget, so Apply must run before Undo on the same
 * unit.
 */
using UnityEngine;

public class BIncreaseAttackDamageForTargetCommand : BBaseCommand {
	/// <summary>
	/// Record returned by AddIncreaseAttackDamageForTarget; it identifies which entry Undo removes.
	/// </summary>
	public BIncreaseAttackDamageForTarget increaseAttackDamageForTarget;
	public float increaseDamagePercent;
	public BUnitModel attacker;

	public BIncreaseAttackDamageForTargetCommand() {
	}
	
	/// <summary>
	/// The stored record and the attacker are both mapped into the cloned combat.
	/// </summary>
	public override BBaseCommand Clone(BCombatModel cloneCombat) {
		return new BIncreaseAttackDamageForTargetCommand {
			increaseAttackDamageForTarget = increaseAttackDamageForTarget.Clone(cloneCombat),
			increaseDamagePercent = increaseDamagePercent,
			attacker = cloneCombat.GetConvertUnit(attacker)
		};
	}

	public void Init(BUnitModel attacker, float increaseDamagePercent) {
		this.attacker = attacker;
		this.increaseDamagePercent = increaseDamagePercent;
	}

	public override void Apply(BUnitModel target) {	
		increaseAttackDamageForTarget = target.stats.AddIncreaseAttackDamageForTarget(attacker, increaseDamagePercent);
		target.TriggerProcessCommand (this);

		target.CombatModel.DebugCmdMessage(this, target, "Start increaseAttackDamageForTarget", true);
	}

	public override void Undo(BUnitModel target) {
		target.stats.RemoveIncreaseAttackDamageForTarget(increaseAttackDamageForTarget);
		target.TriggerUndoCommand (this);
	
		target.CombatModel.DebugCmdMessage(this, target, "END increaseAttackDamageForTarget", true);
	}

	/// <summary>
	/// Counted as a debuff on the unit it is applied to.
	/// </summary>
	public override bool IsDebuff {
		get {
			return true;
		}
	}

	public override string FormatBuff() {
		// Shown as a whole percentage, e.g. 0.25 as 25%.
		return Localization.Instance.GetFormatedText("Combat.Info.IncreaseDamage", "Value", increaseDamagePercent.ToString("0%"));
	}
	
	public override CommandBuffType BuffType {
		get {
			return CommandBuffType.Defense;
		}
	}
	
	public override void UpdateDebugInfo() {
		debugInfo = "increaseAttackDamageForTarget " + increaseDamagePercent.ToString("0%");
	}
}
