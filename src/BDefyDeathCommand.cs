/*
 * Raises a unit's defy-death chance while the command is active: Apply adds defyDeathChance to the
 * unit's stat and Undo subtracts the same amount, so overlapping commands stack and each is undone
 * separately.
 */
using UnityEngine;

public class BDefyDeathCommand : BBaseCommand {	
	public float defyDeathChance;
	public BDefyDeathCommand() {
		
	}
	
	public void Init(float defyDeathChance) {
		this.defyDeathChance = defyDeathChance;
	}
	
	public override void Apply(BUnitModel target) {		
		// Added rather than assigned, so two commands of 0.2 give 0.4, logged with "0%" as 40%.
		target.stats.defyDeathChance = target.stats.defyDeathChance + defyDeathChance;
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "Start defy Death  (" + target.stats.defyDeathChance.ToString("0%") + ")", true);
	}

	public override void Undo(BUnitModel target) {
		target.stats.defyDeathChance = target.stats.defyDeathChance - defyDeathChance;
		target.TriggerUndoCommand(this);
		
		target.CombatModel.DebugCmdMessage(this, target, "End defy Death (" + target.stats.defyDeathChance.ToString("0%") + ")", true);
	}
	
	public override void UpdateDebugInfo() {
		debugInfo = "Defy Death " + defyDeathChance.ToString("0%");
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
		return new BDefyDeathCommand() {			
			defyDeathChance = defyDeathChance
		};
	}
}
