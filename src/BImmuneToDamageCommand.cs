/*
 * Shields a unit against a number of attacks: Apply adds numberOfAttacks to the unit's
 * immuneToDamageCount, fires the process trigger and logs the total.
 */
using UnityEngine;

public class BImmuneToDamageCommand : BBaseCommand {
	public int numberOfAttacks;
	
	public BImmuneToDamageCommand() {
		
	}
	
	public void Init(int numberOfAttacks) {
		this.numberOfAttacks = numberOfAttacks;
	}
	
	public override void Apply(BUnitModel target) {
		// Added rather than set, so Init(2) on a unit already at 1 leaves 3.
		target.stats.immuneToDamageCount += numberOfAttacks;		
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "Start immuneToDamageCount (" + target.stats.immuneToDamageCount + ")", true);
	}

	public override void Undo(BUnitModel target) {		
	}
	
	public override void UpdateDebugInfo() {
		debugInfo = "ImmuneToDamage";
	}
	
	public override bool IsBuff {
		get {
			return true;
		}
	}
	
	public override CommandBuffType BuffType {
		get {
			return CommandBuffType.Defense;
		}
	}
	
	public override BBaseCommand Clone(BCombatModel cloneCombat) {
		return new BImmuneToDamageCommand() {
			numberOfAttacks = numberOfAttacks
		};
	}
}
