/*
 * Holds a skill's effects as nested per-unit command lists and replays them on units. A
 * BApplySkillModel holds groups, and each group holds per-unit entries. ApplyAll walks the groups
 * and entries in insertion order, and each entry runs its commands between the unit's StartApply
 * and EndApply. Clone rebuilds the whole tree for another combat model, mapping units and the
 * skill through it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BSkillApplyToUnitModel
{
	public BUnitModel unitModel;
	public List<BBaseCommand> actions = new List<BBaseCommand>();

	public BSkillApplyToUnitModel()
	{
	}

	public void Apply()
	{
		this.unitModel.StartApply();
		foreach (BBaseCommand bbc in this.actions)
		{
			// Liveness is checked before each command, so a command that kills the unit skips the
			// later ones; revive and spawn-mage commands run even on a dead unit.
			if ((bbc is BReviveCommand) || (bbc is BSpawnMageCommand) || this.unitModel.IsAlive())
			{
				bbc.Apply(this.unitModel);
			}
		}
		this.unitModel.EndApply();
	}

	public BSkillApplyToUnitModel Clone(BCombatModel cloneCombat)
	{
		BSkillApplyToUnitModel clone = new BSkillApplyToUnitModel();
		// The clone targets the matching unit of cloneCombat, not the original unit object.
		clone.unitModel = cloneCombat.GetConvertUnit(this.unitModel);
		clone.actions = new List<BBaseCommand>();
		foreach (BBaseCommand bbc in this.actions)
		{
			clone.actions.Add(bbc.Clone(cloneCombat));
		}
		return clone;
	}
}

[Serializable]
public class BSkillApplyToModel
{
	public List<BSkillApplyToUnitModel> unitActions = new List<BSkillApplyToUnitModel>();

	public BSkillApplyToModel()
	{
	}

	public BSkillApplyToModel Clone(BCombatModel cloneCombat)
	{
		BSkillApplyToModel clone = new BSkillApplyToModel();
		clone.unitActions = new List<BSkillApplyToUnitModel>();
		foreach (BSkillApplyToUnitModel bsatu in this.unitActions)
		{
			clone.unitActions.Add(bsatu.Clone(cloneCombat));
		}
		return clone;
	}

	public void AddUnitAction(BUnitModel unit, List<BBaseCommand> actions)
	{
		BSkillApplyToUnitModel unitModel = new BSkillApplyToUnitModel();
		unitModel.unitModel = unit;
		// The caller's list is stored by reference, so later edits to it affect this entry.
		unitModel.actions = actions;
		this.unitActions.Add(unitModel);
	}

	public void AddUniqueUnitAction(BUnitModel unit, BBaseCommand action)
	{
		List<BBaseCommand> actions = new List<BBaseCommand>();
		actions.Add(action);
		this.AddUniqueUnitActions(unit, actions);
	}

	public void AddUniqueUnitActions(BUnitModel unit, List<BBaseCommand> actions)
	{
		BSkillApplyToUnitModel unitModel = null;
		foreach (BSkillApplyToUnitModel bsatu in this.unitActions)
		{
			// Units are matched by reference; the first matching entry gets the new actions
			// appended.
			if (bsatu.unitModel == unit)
			{
				unitModel = bsatu;
				break;
			}
		}
		if (unitModel == null)
		{
			unitModel = new BSkillApplyToUnitModel();
			unitModel.unitModel = unit;
			// A new entry keeps the caller's list itself, so later appends to this unit grow that
			// list.
			unitModel.actions = actions;
			this.unitActions.Add(unitModel);
		}
		else
		{
			unitModel.actions.AddRange(actions);
		}
	}
}

[Serializable]
public class BApplySkillModel
{
	public int applySkillIndex;

	public BSkillModel skill;

	[HideInInspector]
	public BUnitModel owner;

	public SkillCode skillCode;

	/// <summary>
	/// NonSerialized, so it is lost on serialization; Init reloads it from the skill code.
	/// </summary>
	[NonSerialized]
	public SkillAsset skillAsset;

	/// <summary>
	/// Changed only by the increment and decrement methods, with no bounds check.
	/// </summary>
	public int targetCount;

	public List<BSkillApplyToModel> applyToSet = new List<BSkillApplyToModel>();

	public BApplySkillModel()
	{
	}

	public bool IsEqual(BApplySkillModel rhs)
	{
		// Both sides need owner and skill set, or this throws.
		return this.owner.uniqueID == rhs.owner.uniqueID && this.skill.SkillCode == rhs.skill.SkillCode && this.applySkillIndex == rhs.applySkillIndex;
	}

	public BApplySkillModel Clone(BCombatModel cloneCombat)
	{
		BApplySkillModel clone = new BApplySkillModel();
		clone.applySkillIndex = this.applySkillIndex;
		clone.skill = cloneCombat.GetConvertSkill(this.skill);
		clone.owner = cloneCombat.GetConvertUnit(this.owner);
		clone.skillCode = this.skillCode;
		// The asset is shared with the original, not cloned.
		clone.skillAsset = this.skillAsset;
		clone.targetCount = this.targetCount;
		clone.applyToSet = new List<BSkillApplyToModel>();
		foreach (BSkillApplyToModel bsatm in this.applyToSet)
		{
			clone.applyToSet.Add(bsatm.Clone(cloneCombat));
		}
		return clone;
	}

	public void ApplyAll()
	{
		foreach (BSkillApplyToModel applyToSet in this.applyToSet)
		{
			foreach (BSkillApplyToUnitModel unitActions in applyToSet.unitActions)
			{
				unitActions.Apply();
			}
		}
	}

	public void IncTargetCount()
	{
		this.targetCount++;
	}

	public void DecTargetCount()
	{
		this.targetCount--;
	}

	public void Init(BUnitModel owner, SkillCode skillCode, int applySkillIndex)
	{
		this.owner = owner;
		this.skillCode = skillCode;
		this.applySkillIndex = applySkillIndex;
		this.skillAsset = DataAsset.Instance.def.GetSkill(skillCode);
	}
}
