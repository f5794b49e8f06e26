/*
 * Abstract base for every combat command. Subclasses override Apply and Undo against a unit or a
 * command manager, expose the buff, debuff and cure flags that the turn model reads, and implement
 * Clone to copy themselves into a cloned combat.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class BBaseCommand
{
	public string debugInfo;

	/// <summary>
	/// Gets the cloned combat so that subclasses can remap their unit and skill references into it.
	/// </summary>
	public abstract BBaseCommand Clone(BCombatModel cloneCombat);
	
	protected BBaseCommand()
	{
	}
	
	public virtual bool RunPerAction 
	{
		get{return false;}
	}
	
	public virtual bool CanCure 
	{
		get{return false;}
	}
	
	public virtual bool IsBuff 
	{
		get{return false;}
	}
	
	public virtual bool IsDebuff 
	{
		get{return false;}
	}
	
	public virtual CommandBuffType BuffType 
	{
		get{return CommandBuffType.None;}
	}

	public virtual string FormatBuff()
	{
		return string.Empty;
	}

	public virtual string FormatDebuff()
	{
		return string.Empty;
	}
	
	/// <summary>
	/// Subclasses that act on a unit override this, because the default only logs an error.
	/// </summary>
	public virtual void Apply(BUnitModel target)
	{
		UnityEngine.Debug.LogError("NYI");
	}
	
	public virtual void UpdateDebugInfo()
	{
		debugInfo = "TODO";
	}
	
	public virtual void Undo(BUnitModel target)
	{
	}
	
	public virtual void Apply(BCommandManager cmdMgr)
	{
	}
	
	public virtual void Undo(BCommandManager cmdMgr)
	{
	}
}
