/*
 * Rolls a chance-based passive each time its owner kills a target. Before the new roll, the
 * command from the last success is undone, and then cmd may be reapplied. Clone copies this state
 * into another combat model.
 */
using System;

public class BPassiveKilledTargetChanceTrigger
{
    public BUnitModel owner;
    public BBaseCommand cmd;
    public float triggerChance;
    public bool isOn;
    public bool firstCooldown = true;

    public void KilledTarget() 
    {
        // The first call only clears firstCooldown, so nothing is undone then. Later calls undo
        // cmd only when the previous roll had applied it.
        if (firstCooldown)
        {
            firstCooldown=false;
        }
        else if (isOn)
        {
            cmd.Undo(owner);
            owner.CombatModel.DebugMessage("# OFF BPassiveKilledTargetChanceTrigger");
            isOn = false;
        }

        if (owner.CombatModel.random.Range(0f,1f) <=triggerChance)
        {
            isOn = true;
            owner.CombatModel.DebugMessage("# ON BPassiveKilledTargetChanceTrigger");
            cmd.Apply(owner);
        }
    }

	public BPassiveKilledTargetChanceTrigger Clone(BCombatModel cloneCombat)
	{
		BPassiveKilledTargetChanceTrigger ret = new BPassiveKilledTargetChanceTrigger();
		ret.owner = cloneCombat.GetConvertUnit(owner);
		ret.cmd = cmd.Clone(cloneCombat);
		ret.triggerChance = triggerChance;
		ret.isOn = isOn;
		ret.firstCooldown = firstCooldown;
		return ret;
	}
}
