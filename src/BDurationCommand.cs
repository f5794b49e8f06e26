/*
 * Keeps another command active for a span of time: Apply only registers this wrapper with the
 * unit's turn, and each Update adds deltaTime until time reaches duration, when the wrapped
 * command is undone.
 */
using UnityEngine;

public class BDurationCommand : BBaseCommand {	
	public BUnitModel target;
	public BBaseCommand command;
	public float duration;
	public float time;
		
	public BDurationCommand() {
		
	}
	
	public override void Apply(BUnitModel target) {
		target.turn.AddDurationCommand(this);
	}
	
	public void Init(BUnitModel target, BBaseCommand command, float duration) {
		this.target = target;
		this.command = command;
		this.duration = duration;
	}
	
	/// <summary>
	/// Returns true once expired; with duration 3 and steps of 1, the third call reaches 3.
	/// </summary>
	public bool Update(float deltaTime) {
		time += deltaTime;		
		if (time >= duration) {
			command.Undo(target);
			return true;
		} else {
			return false;
		}
	}
	
	public override BBaseCommand Clone(BCombatModel cloneCombat) {
		return new BDurationCommand() {
			target = cloneCombat.GetConvertUnit(target),
			command = command.Clone(cloneCombat),
			duration = duration,
			time = time
		};
	}
}
