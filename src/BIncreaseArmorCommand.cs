/*
 * Raises a unit's armor by a flat amount while active: Apply adds armorIncrease and Undo subtracts
 * it, each logging the value before and after, and the same value fills the localized buff text.
 */
using UnityEngine;

public class BIncreaseArmorCommand : BBaseCommand {
    public float armorIncrease;
    /// <summary>
    /// Armor is shown as a percentage with one decimal, so 0.125 prints as 12.5%.
    /// </summary>
    string format = "0.0%";

    public BIncreaseArmorCommand() {

    }

    public void Init(float armorIncrease) {
        this.armorIncrease = armorIncrease;
    }

    public override void Apply(BUnitModel target) {
        // Read before the change so the log shows old and new, e.g. 10.0% => 22.5% for an increase
        // of 0.125.
        float preValue = target.stats.armor;
		target.stats.armor += armorIncrease;
		target.TriggerProcessCommand(this);

        target.CombatModel.DebugCmdMessage(this, target, "Start Inc Armor " 
            + preValue.ToString(format) + " => " + target.stats.armor.ToString(format), true);
    }

    public override void Undo(BUnitModel target) {
        float preValue = target.stats.armor;
        target.stats.armor -= armorIncrease;
        target.TriggerUndoCommand(this);

        target.CombatModel.DebugCmdMessage(this, target, "End Inc Armor " + preValue.ToString(format) + " => " + target.stats.armor.ToString(format), false);
	}
	
	public override bool IsBuff {
		get {
			return true;
		}
	}

	public override string FormatBuff() {
		// Substitutes the literal [Value] token in the localized string.
		return Localization.Instance.GetText("Combat.Info.IncreaseArmor").Replace("[Value]", armorIncrease.ToString(format));
	}
	
	public override CommandBuffType BuffType {
		get {
			return CommandBuffType.Defense;
		}
	}
	
	public override void UpdateDebugInfo() {
		debugInfo = "Increase armor by " + armorIncrease.ToString(format);
	}
	
	public override BBaseCommand Clone(BCombatModel cloneCombat) {
		return new BIncreaseArmorCommand() {
			armorIncrease = armorIncrease
		};
	}
}
