/*
 * Rolls a chance-based passive on each PreStartCooldown call. Before the new roll, the command
 * from the last success is undone, and then cmd may be reapplied. Clone copies this state into
 * another combat model.
 */
using System;

public class BPassiveStartSkillChanceTrigger
{
    public BUnitModel owner;
    public BBaseCommand cmd;
    public float triggerChance;
    public bool isOn;
    public bool firstCooldown=true;

    public void PreStartCooldown()
    {
        // The first call only clears firstCooldown, so nothing is undone then. Later calls undo
        // cmd only when the previous roll had applied it.
        if (firstCooldown)
        {
            firstCooldown = false;
        }
        else if (isOn)
        {
            cmd.Undo(owner);
            owner.CombatModel.DebugMessage("# OFF BPassiveStartSkillChanceTrigger");
            isOn = false;
        }

        if (owner.CombatModel.random.Range(0f, 1f) <= triggerChance)
        {
            isOn = true;
            owner.CombatModel.DebugMessage("# ON BPassiveStartSkillChanceTrigger");
            cmd.Apply(owner);
        }
    }

	public BPassiveStartSkillChanceTrigger Clone(BCombatModel cloneCombat)
	{
		BPassiveStartSkillChanceTrigger ret = new BPassiveStartSkillChanceTrigger();
		ret.owner = cloneCombat.GetConvertUnit(owner);
		ret.cmd = cmd.Clone(cloneCombat);
		ret.triggerChance = triggerChance;
		ret.isOn = isOn;
		ret.firstCooldown = firstCooldown;
		return ret;
	}
}
