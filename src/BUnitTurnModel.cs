/*
 * Holds the timed, repeating and passive commands and the triggers attached to one unit, and
 * drives them through the match. Duration commands are applied when added and dropped once their
 * Update reports expiry, while repeat-turn commands are stepped by NextTurn. HP changes, skill
 * starts and kills are forwarded to the stored triggers. Cure and RemoveBuffs undo and remove
 * entries according to their flags, and Clone rebuilds every list against a cloned owner. Init
 * must set the owner before any method that reads it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BUnitTurnModel
{
	public BUnitModel owner;

	//These are applied continuously every game turn,
	//and last one whole match (unless they are bersirk'd)
	public List<BDurationCommand> passiveTargetCommands = new List<BDurationCommand>();

	//These are for commands that last only a turn or two
	public List<BDurationCommand> durationCommands = new List<BDurationCommand>();

	//These are commands that will be applied every turn, for a certain limited number of turns
	public List<BRepeatTurnsCommand> repeatTurnCommands = new List<BRepeatTurnsCommand>();

	public List<BBaseCommand> passiveCommands = new List<BBaseCommand>();

	public List<BPassiveSkillHPTrigger> passiveSkillHPTriggers = new List<BPassiveSkillHPTrigger>();

	public List<BPassiveStartSkillChanceTrigger> startSkillChanceTrigger = new List<BPassiveStartSkillChanceTrigger>();

	public List<BPassiveKilledTargetChanceTrigger> killedTargetChanceTrigger = new List<BPassiveKilledTargetChanceTrigger>();

	/// <summary>
	/// A fresh skill model is built from the passive skill and applied in full each time the
	/// trigger fires.
	/// </summary>
	public void TriggerPassiveSkill(BSkillModel passiveSkill)
	{
		BApplySkillModelBuilder builder = new BApplySkillModelBuilder();
		BApplySkillModel skillModel = builder.BuildFromSkillModel(passiveSkill);
		skillModel.ApplyAll();
	}

	/// <summary>
	/// Fires each of the owner's passive skills whose asset trigger is OnDamaged, in list order.
	/// OnKilledTarget and OnKilled below do the same for their own trigger values.
	/// </summary>
	public void OnDamaged(int damageAmount)
	{
		foreach (BSkillModel passiveSkill in this.owner.passiveSkills)
		{
			SkillAsset skillAsset = passiveSkill.skillAsset;
			if (skillAsset.skillTrigger == SkillTrigger.OnDamaged)
			{
				TriggerPassiveSkill(passiveSkill);
			}
		}
	}

	public void OnKilledTarget()
	{
		foreach (BSkillModel passiveSkill in this.owner.passiveSkills)
		{
			SkillAsset skillAsset = passiveSkill.skillAsset;
			if (skillAsset.skillTrigger == SkillTrigger.OnKilledTarget)
			{
				TriggerPassiveSkill(passiveSkill);
			}
		}
	}

	public void OnKilled()
	{
		foreach (BSkillModel passiveSkill in this.owner.passiveSkills)
		{
			SkillAsset skillAsset = passiveSkill.skillAsset;
			if (skillAsset.skillTrigger == SkillTrigger.OnKilled)
			{
				TriggerPassiveSkill(passiveSkill);
			}
		}
	}
	
	public void AddPassiveSkillHPTrigger(BBaseCommand cmd, float triggerOnHpLessThanPercent)
	{
		BPassiveSkillHPTrigger hPTrigger = new BPassiveSkillHPTrigger();
		hPTrigger.Init(owner, cmd, triggerOnHpLessThanPercent);
		passiveSkillHPTriggers.Add(hPTrigger);
		// The trigger is evaluated right away with the owner's current HP, so a unit already below
		// the threshold gets the command at once.
		hPTrigger.UnitHPChanged(owner.HPPercent);
	}
	
	/// <summary>
	/// Only stores the chance trigger; it is consulted later through PreStartSkillCooldown.
	/// </summary>
	public void AddStartSkillChanceTrigger(BBaseCommand cmd, float triggerChance)
	{
		BPassiveStartSkillChanceTrigger startSkillTrigger = new BPassiveStartSkillChanceTrigger();
		startSkillTrigger.owner = owner;
		startSkillTrigger.cmd = cmd;
		startSkillTrigger.triggerChance = triggerChance;
		startSkillChanceTrigger.Add(startSkillTrigger);
	}

	public void AddKilledTargetChanceTrigger(BBaseCommand cmd, float triggerChance)
	{
		BPassiveKilledTargetChanceTrigger killedTargetTrigger = new BPassiveKilledTargetChanceTrigger();
		killedTargetTrigger.owner = owner;
		killedTargetTrigger.cmd = cmd;
		killedTargetTrigger.triggerChance = triggerChance;
		killedTargetChanceTrigger.Add(killedTargetTrigger);
	}

	public void KilledTarget()
	{
		foreach(BPassiveKilledTargetChanceTrigger trigger in killedTargetChanceTrigger)
		{
			trigger.KilledTarget();
		}
	}

	public void PreStartSkillCooldown()
	{
		foreach (BPassiveStartSkillChanceTrigger trigger in startSkillChanceTrigger)
		{
			trigger.PreStartCooldown();
		}
	}

	public void UnitHPChanged(float hpPercent)
	{
		foreach(BPassiveSkillHPTrigger hPTrigger in passiveSkillHPTriggers)
		{
			hPTrigger.UnitHPChanged(hpPercent);
		}
	}
	
	public void Init(BUnitModel owner)
	{
		this.owner = owner;
	}
	
	/// <summary>
	/// Any buff among the duration commands counts. Repeat-turn buffs count only when their skill
	/// has an asset that is not a passive skill, so passive repeat effects are not reported as
	/// active buffs.
	/// </summary>
	public bool HasActiveBuffs()
	{
		foreach(BDurationCommand cmd in durationCommands)
		{
			if(cmd.command.IsBuff) return true;
		}
		for (int i = 0; i < this.repeatTurnCommands.Count; i++)
		{
			BRepeatTurnsCommand cmd = repeatTurnCommands[i];
			if (cmd.skill.skillAsset != null && cmd.skill.skillAsset.skillType != SkillType.Passive && cmd.IsBuff)
			{
				return true;
			}
		}
		return false;
	}
	
	public bool CanCure()
	{
		foreach(BDurationCommand cmd in durationCommands)
		{
			// Both the duration wrapper and the command inside it are checked, because either can
			// carry the debuff or cure flag. A stunned owner also counts as curable.
			if(cmd.IsDebuff || cmd.CanCure) return true;

			BBaseCommand bCmd = cmd.command;
			if(bCmd.IsDebuff || bCmd.CanCure) return true;
		}
		foreach(BBaseCommand cmd in this.repeatTurnCommands)
		{
			if(cmd.IsDebuff || cmd.CanCure) return true;
		}
		
		if(owner.IsStunned())
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Applies the inner command to the owner before storing it. AddRepeatTurnCommand, by contrast,
	/// only stores the command.
	/// </summary>
	public void AddDurationCommand(BDurationCommand cmd)
	{
		cmd.command.Apply(owner);
		durationCommands.Add(cmd);
	}
	
	public void AddPassiveTargetCommand(BBaseCommand cmd, BUnitModel target)
	{
		var durationCmd = new BDurationCommand();
		// Passive target commands are wrapped with a duration of 999999 and are not applied here.
		// They are later undone on their own stored target, not on the owner.
		durationCmd.Init(target, cmd, 999999);
		passiveTargetCommands.Add(durationCmd);
	}
	
	public void RemoveAllDurationCommands()
	{
		foreach(BDurationCommand cmd in durationCommands)
		{
			// Undo goes through the wrapper here, whereas Cure and RemoveBuffs call Undo on the
			// inner command directly.
			cmd.Undo(owner);
		}
		durationCommands.Clear();
	}
	
	public void RemovePassiveTargetCommands()
	{
		foreach(BDurationCommand cmd in passiveTargetCommands)
		{
			cmd.command.Undo(cmd.target);
		}
		passiveTargetCommands.Clear();
	}
	
	public void Update(float timeStep)
	{
		// Nothing ticks or expires while the owner is dead.
		if(!owner.IsAlive()) return;
		
		UpdateLasting(timeStep);
	}
	
	void UpdateLasting(float timestep)
	{
		for(int i=0;i<durationCommands.Count;i++)
		{
			BDurationCommand cmd = durationCommands[i];
			// When Update reports expiry, the entry is removed and the index is stepped back so
			// that the next entry is not skipped.
			if(cmd.Update(timestep))
			{
				durationCommands.RemoveAt(i);
				i--;
			}
		}
	}
	
	public void Cure()
	{
		for(int i=0;i<durationCommands.Count;i++)
		{
			BDurationCommand cmd = durationCommands[i];
			// Duration entries are judged by the inner command's flags and repeat-turn entries by
			// their own. Each matching entry is undone on the owner and then removed.
			if(cmd.command.CanCure || cmd.command.IsDebuff)
			{
				cmd.command.Undo(owner);
				durationCommands.RemoveAt(i);
				i--;
			}
		}

		for(int i=0;i<this.repeatTurnCommands.Count;i++)
		{
			BRepeatTurnsCommand cmd = repeatTurnCommands[i];
			if(cmd.CanCure || cmd.IsDebuff)
			{
				cmd.Undo(owner);
				repeatTurnCommands.RemoveAt(i);
				i--;
			}
		}
	}
	
	/// <summary>
	/// Returns how many buffs were removed. Repeat-turn buffs that come from passive skills or have
	/// no skill asset are kept.
	/// </summary>
	public int RemoveBuffs()
	{
		int removeCount=0;
		for(int i=0;i<durationCommands.Count;i++)
		{
			BDurationCommand cmd = durationCommands[i];
			if(cmd.command.IsBuff)
			{
				removeCount++;
				cmd.command.Undo(owner);
				durationCommands.RemoveAt(i);
				i--;
			}
		}

		for(int i=0;i<this.repeatTurnCommands.Count;i++)
		{
			BRepeatTurnsCommand cmd = repeatTurnCommands[i];
			if(cmd.IsBuff 
			   && cmd.skill.skillAsset != null && cmd.skill.skillAsset.skillType != SkillType.Passive)
			{
				removeCount++;
				cmd.Undo(owner);
				repeatTurnCommands.RemoveAt(i);
				i--;
			}
		}
		return removeCount;
	}
	
	public void NextTurn(BApplySkillModel turnModel)
	{
		for(int i=0;i<repeatTurnCommands.Count;i++)
		{
			BRepeatTurnsCommand cmd = repeatTurnCommands[i];
			if(cmd.NextTurn(turnModel, owner))
			//if this is the one that killed you, then don't remove the DOT yet
			//because you might get revived
			//turns expiring will clean it up later anyway
			//also, we need to iterate through all cmds to perform the final damage
				if(owner.IsAlive()) 
				{
					// Guards against the list having shrunk during the cmd.NextTurn call, which
					// would leave i out of range.
					if(i>= repeatTurnCommands.Count) break;
					repeatTurnCommands.RemoveAt(i);
					i--;
				}
		}
	}
	
	public void RemoveAllRepeatTurnCommands()
	{
		foreach(BRepeatTurnsCommand cmd in repeatTurnCommands)
		{
			cmd.Undo(owner);
		}
		repeatTurnCommands.Clear();
	}
	
	public void AddRepeatTurnCommand(BRepeatTurnsCommand cmd)
	{
		repeatTurnCommands.Add(cmd);
	}
	
	/// <summary>
	/// Every list is rebuilt with clones made against the cloned owner's combat, so each entry in
	/// the copy is a separate clone.
	/// </summary>
	public BUnitTurnModel Clone(BUnitModel cloneOwner)
	{
		BUnitTurnModel model = new BUnitTurnModel();
		model.owner = cloneOwner;
		
		model.passiveTargetCommands = new List<BDurationCommand>();
		foreach(BDurationCommand cmd in this.passiveTargetCommands)
		{
			model.passiveTargetCommands.Add((BDurationCommand)cmd.Clone(cloneOwner.CombatModel));
		}
		
		model.durationCommands = new List<BDurationCommand>();
		foreach(BDurationCommand cmd in this.durationCommands)
		{
			model.durationCommands.Add((BDurationCommand)cmd.Clone(cloneOwner.CombatModel));
		}
		
		model.repeatTurnCommands = new List<BRepeatTurnsCommand>();
		foreach(BRepeatTurnsCommand cmd in this.repeatTurnCommands)
		{
			model.repeatTurnCommands.Add((BRepeatTurnsCommand)cmd.Clone(cloneOwner.CombatModel));
		}
		
		model.passiveCommands = new List<BBaseCommand>();
		foreach(BBaseCommand cmd in this.passiveCommands)
		{
			model.passiveCommands.Add(cmd.Clone(cloneOwner.CombatModel));
		}

		model.passiveSkillHPTriggers = new List<BPassiveSkillHPTrigger>();
		foreach(BPassiveSkillHPTrigger trigger in this.passiveSkillHPTriggers)
		{
			model.passiveSkillHPTriggers.Add(trigger.Clone(cloneOwner.CombatModel));
		}

		model.startSkillChanceTrigger = new List<BPassiveStartSkillChanceTrigger>();
		foreach(BPassiveStartSkillChanceTrigger trigger in this.startSkillChanceTrigger)
		{
			model.startSkillChanceTrigger.Add(trigger.Clone(cloneOwner.CombatModel));
		}

		model.killedTargetChanceTrigger = new List<BPassiveKilledTargetChanceTrigger>();
		foreach(BPassiveKilledTargetChanceTrigger trigger in this.killedTargetChanceTrigger)
		{
			model.killedTargetChanceTrigger.Add(trigger.Clone(cloneOwner.CombatModel));
		}
		
		return model;
	}
}
